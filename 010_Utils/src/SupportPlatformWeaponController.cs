/*
 * Makes a weapon act as a support platform. It swaps in support-specific scanner and shooter
 * classes. It only accepts targets below full health that the owner's owner does not already list
 * as under healing, and it keeps that list in step as targets change. The rotators are pinned at
 * zero, so any held target counts as locked. The drone methods forward to the shooter, whose own
 * code decides their order.
 */
using UnityEngine;

public class SupportPlatformWeaponController : WeaponController
{
    public SupportPlatformWeaponController()
    {
    }

    private SupportPlatformShooterController GetShooter()
    {
        return shooter as SupportPlatformShooterController;
    }

    /// <summary>
    /// The base call has to run first, because it creates the default shooter and scanner. The
    /// replacements then get the same components and DataIndex, the new shooter receives the old
    /// one through Assign, and the new scanner copies the existing layer mask.
    /// </summary>
    public override void SetComponents(GoComponentsContainer components)
    {
        base.SetComponents(components);

        ReplaceTargetScanner<SupportPlatformTargetScanner>();
        ReplaceShooterController<SupportPlatformShooterController>();
    }

    public override void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false)
    {
        // The old target has to be read before the base call replaces it. Read afterwards, it
        // would never be removed from the healing list.
        ObvoNexGameObject oldTarget = GetTarget();

        base.SetTarget(target, canLooseByDistance);

        if (oldTarget != null)
        {
            GetOwner().GetOwner().RemoveUnitUnderHealing(oldTarget);
        }

        // If the base rejects the new target for its battle layer, the old target is still held.
        // In that case it is removed and then added back.
        if (HasTarget(true))
        {
            GetOwner().GetOwner().AddUnitUnderHealing(GetTarget());
        }
        else
        {
            GetShooter().StopFire();
        }
    }

    protected override void ProcessTarget()
    {
        // Support weapons never aim, so both rotators are held at zero.
        xRotator.TargetAngle = yRotator.TargetAngle = 0f;
    }

    protected override void CheckTargetLock()
    {
        // No angle check is made: with the rotators fixed at zero, holding a target is enough to
        // lock.
        if (HasTarget(true))
        {
            SetState(WeaponState.Lock);
        }
        else
        {
            SetState(WeaponState.Seek);
        }
    }

    public void EmitDrones()
    {
        GetShooter().EmitDrones();
    }

    public bool AreDronesEmitted()
    {
        return GetShooter().AreDronesEmitted();
    }

    public void RequestDronesReturn()
    {
        GetShooter().RequestDronesReturn();
    }

    public bool AreDronesGathered()
    {
        return GetShooter().AreDronesBack();
    }

    public void CollectDrones()
    {
        GetShooter().CollectDrones();
    }

    public bool AreDronesCollected()
    {
        return GetShooter().AreDronesCollected();
    }

    public void DetachDrones()
    {
        GetShooter().DetachDrones();
    }

    public void PrepareDrones()
    {
        GetShooter().PrepareDrones();
    }

    public override bool CanTargetAt(ObvoNexGameObject obj)
    {
        // As an example, an object at RelativeHealth 0.4 that no other weapon has registered
        // passes. An object at 1.0, or one already in the healing list, is refused.
        return base.CanTargetAt(obj) && obj.RelativeHealth < 1f && (!GetOwner().GetOwner().IsUnitUnderHealing(obj));
    }
}
