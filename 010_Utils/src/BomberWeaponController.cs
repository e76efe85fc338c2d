/*
 * Bombs a point rather than an object. The object-based SetTarget override ignores its arguments,
 * and targets instead reach the bomber shooter through the nullable Vector3 overload. Each physics
 * step checks lock and then runs the shooter; Update and PreFixedUpdate do nothing.
 */
using UnityEngine;

public class BomberWeaponController : WeaponController
{
	public BomberWeaponController()
	{
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		base.SetComponents(components);
		this.ReplaceShooterController<BomberShooterController>();
		this.ReplaceTargetScanner<BomberTargetScanner>();
	}

	protected override void CheckTargetLock()
	{
		BomberShooterController bomberShooterController = shooter as BomberShooterController;
		// Lock is judged on the shooter's bombing point, not on the target that the base class
		// tracks.
		if (!bomberShooterController.HasTarget())
		{
			SetState(WeaponState.Seek);
			return;
		}
		Vector3 value = bomberShooterController.GetBombingTarget().Value;
		Vector3 localPosition = ownerComponents.ownTf.localPosition;
		// Locks when the in-plane distance from the owner's local position to the bombing point is
		// below fireRange; otherwise the state is Seek.
		if (MathUtils.DistanceInPlane(value, localPosition) < fireRange)
		{
			SetState(WeaponState.Lock);
		}
		else
		{
			SetState(WeaponState.Seek);
		}
	}

	public override void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false)
	{
	}

	public void SetTarget(Vector3? target)
	{
		BomberShooterController bomberShooterController = shooter as BomberShooterController;
		// Both branches raise target-lost if a target is held, reset to Seek and forward the
		// point. Only a non-null point also raises target-acquired, after the shooter has received
		// it.
		if (!target.HasValue)
		{
			if (HasTarget(true))
			{
				targetLostObserver.RaiseEvent(this);
			}
			SetState(WeaponState.Seek);
			bomberShooterController.SetTarget(target);
		}
		else
		{
			if (HasTarget(true))
			{
				targetLostObserver.RaiseEvent(this);
			}
			SetState(WeaponState.Seek);
			bomberShooterController.SetTarget(target);
			targetAcquiredObserver.RaiseEvent(this);
		}
	}

	public override void Update()
	{
	}

	public override void PreFixedUpdate()
	{
	}

	public override void FixedUpdate()
	{
		CheckTargetLock();
		shooter.Process();
	}

	public string[] ProjectilePrefabNames
	{
		get
		{
			BomberShooterController bomberShooterController = shooter as BomberShooterController;
			return bomberShooterController.ProjectilePrefabNames;
		}
		set
		{
			BomberShooterController bomberShooterController = shooter as BomberShooterController;
			bomberShooterController.ProjectilePrefabNames = value;
		}
	}
}
