/*
 * Configures a capture action as a weapon. SetComponents installs a capture scanner, limits reach
 * to the capture layer, installs a capture shooter and fixes range 40, reload 0 and damage 10. It
 * does not store the components. Every update hook is empty. Lock is held whenever a target
 * exists.
 */
using static Attributes;
using UnityEngine;

public class CaptureWeaponController : WeaponController
{
	public CaptureWeaponController()
	{
	}

	public CaptureWeaponController(ObvoNexGameObject owner, GoComponentsContainer components)
	{
	}

	protected override Transform GetWeaponTransform()
	{
		return null;
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		this.ReplaceTargetScanner<CaptureTargetScanner>();
		SetReachableBattleLayers(new BattleLayer[1] { BattleLayer.CaptureLayer });
		this.ReplaceShooterController<CaptureShooterController>();
		FireRange = 40f;
		ReloadTime = 0f;
		Damage = 10f;
	}

	public override void SetReachableBattleLayers(BattleLayer[] _reachableBattleLayers)
	{
		base.SetReachableBattleLayers(_reachableBattleLayers);
	}

	public override void Update()
	{
	}

	public override void PreFixedUpdate()
	{
	}

	public override void FixedUpdate()
	{
	}

	public override void PostFixedUpdate()
	{
	}

	protected override void CheckTargetLock()
	{
		if (!HasTarget(true))
		{
			SetState(WeaponState.Seek);
		}
		else
		{
			SetState(WeaponState.Lock);
		}
	}

	protected override void ProcessTarget()
	{
	}

	public override void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false)
	{
		if (target != null)
		{
			// FireRange is replaced by the target's own capture distance before the target is set.
			// A null target keeps the previous range.
			FireRange = target.GetCaptureDistance();
		}
		base.SetTarget(target, canLooseByDistance);
	}
}
