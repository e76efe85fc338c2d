/*
 * Aims and fires an artillery piece that turns on a yaw rotator and pitches on a tilt rotator.
 * Each physics step updates the scanner, steers the rotators in ProcessTarget, checks lock while
 * enabled, and runs the shooter only when the target can be reached by fire. Update applies the
 * rotation and tilt each frame when battle updates are enabled, and PreFixedUpdate finishes them
 * before the next physics step. After being disabled, the weapon still reports Enabled until both
 * rotators have finished returning, so it keeps moving toward rest.
 */
using UnityEngine;

public class ArtilleryWeaponController : WeaponController
{
	/// <summary>
	/// Pitch limit in degrees: used for targets at or beyond FireRange and as the idle pitch while
	/// enabled without a reachable target.
	/// </summary>
	private static float MAX_WEAPON_ANGLE = 45f;

	public ArtilleryWeaponController()
	{
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		base.SetComponents(components);
		this.ReplaceShooterController<ArtilleryShooterController>();
	}

	public override void Update()
	{
		if (BattleControllers.AreUpdatesEnabled)
		{
			RotateWeapon();
			TiltWeapon();
		}
		// The firing animation is driven every frame, even when battle updates are disabled.
		shooter.AnimateShooting(CanTargetBeReachedByFire());
	}

	public override void PreFixedUpdate()
	{
		FinishWeaponRotation();
		FinishWeaponTilt();
	}

	public override void FixedUpdate()
	{
		scanner.FixedUpdate();
		ProcessTarget();
		if (Enabled)
		{
			// Lock and Seek are only re-evaluated while Enabled, so a weapon that is winding down
			// keeps its last state.
			CheckTargetLock();
		}
		if (CanTargetBeReachedByFire())
		{
			shooter.Process();
		}
	}

	protected override void ProcessTarget()
	{
		// Three cases: aim at a reachable target; enabled with nothing to shoot, so yaw goes to 0
		// and pitch to -45; disabled, so both go to 0.
		if (HasTarget(true) && Enabled && CanTargetBeReachedByFire())
		{
			Vector2 eulerAnglesToTarget = GetEulerAnglesToTarget();
			yRotator.SetRotationTowardsAngle(eulerAnglesToTarget.y, Time.fixedDeltaTime);
			xRotator.SetRotationTowardsAngle(eulerAnglesToTarget.x, Time.fixedDeltaTime);
		}
		else if (Enabled)
		{
			yRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
			xRotator.SetRotationTowardsAngle(0f - MAX_WEAPON_ANGLE, Time.fixedDeltaTime);
		}
		else
		{
			yRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
			xRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
		}
	}

	protected override Vector2 GetEulerAnglesToTarget(bool useFixedMeasures = true)
	{
		Vector2 zero = Vector2.zero;
		ObvoNexGameObject target = GetTarget();
		// The offset is converted into the owner's local space, so the yaw is relative to the way
		// the owner faces.
		Vector3 toTarget = target.GetSimulationPosition() - GetOwner().GetSimulationPosition();
		Vector3 localDirection = ownerComponents.ownTf.InverseTransformDirection(toTarget);
		localDirection.Normalize();
		Quaternion quaternion = Quaternion.FromToRotation(Vector3.forward, localDirection);
		// Yaw is the Y Euler angle of the rotation that turns local forward onto the target
		// direction, so it lies in the 0 to 360 range.
		zero.y = quaternion.eulerAngles.y;
		float magnitude = toTarget.magnitude;
		// Pitch grows linearly with distance. With FireRange 100, a target 50 away gives 50/100*45
		// = 22.5, so x = -22.5. A target 150 away is clamped to 45, so x = -45.
		float num = (!(magnitude > FireRange)) ? (magnitude / FireRange * MAX_WEAPON_ANGLE) : MAX_WEAPON_ANGLE;
		zero.x = 0f - num;
		return zero;
	}

	public override void Reset()
	{
		shooter.Reset();
	}

	protected override void CheckTargetLock()
	{
		if (!HasTarget(true))
		{
			SetState(WeaponState.Seek);
			return;
		}
		Vector2 eulerAnglesToTarget = GetEulerAnglesToTarget();
		// Lock needs both axes near their computed angles. The tolerance is whatever
		// GameObjectRotator.IsRotationAngleNearTo applies.
		if (yRotator.IsRotationAngleNearTo(eulerAnglesToTarget.y) && xRotator.IsRotationAngleNearTo(eulerAnglesToTarget.x))
		{
			SetState(WeaponState.Lock);
		}
		else
		{
			SetState(WeaponState.Seek);
		}
	}

	public override void Enable(bool value, bool animated = true)
	{
		// The base call always passes animated as false, whatever the caller asked for. On
		// disable, both rotators are sent back toward 0.
		base.Enable(value, false);
		if (!value)
		{
			xRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
			yRotator.SetRotationTowardsAngle(0f, Time.fixedDeltaTime);
		}
	}

	public override bool Enabled
	{
		get
		{
			bool flag = base.Enabled;
			if (!flag)
			{
				// While disabled, this stays true until both rotators report done. That keeps
				// ProcessTarget steering the barrel home.
				flag = !(xRotator.IsRotationDone() && yRotator.IsRotationDone());
			}
			return flag;
		}
	}

	public string[] ProjectilePrefabNames
	{
		get
		{
			// Every accessor below casts the shooter and assumes SetComponents has already
			// installed an ArtilleryShooterController.
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			return artilleryShooterController.ProjectilePrefabNames;
		}
		set
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			artilleryShooterController.ProjectilePrefabNames = value;
		}
	}

	public float LeftProjectileLaunchDelay
	{
		get
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			// These values are forwarded directly to the shooter's separate left and right launch
			// delays.
			return artilleryShooterController.LeftLaunchDelay;
		}
		set
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			artilleryShooterController.LeftLaunchDelay = value;
		}
	}

	public float RightProjectileLaunchDelay
	{
		get
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			return artilleryShooterController.RightLaunchDelay;
		}
		set
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			artilleryShooterController.RightLaunchDelay = value;
		}
	}

	public ScatteringFieldWithObjectsCollection ShooterScattering
	{
		get
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			// Passes through to the shooter's scattering collection.
			return artilleryShooterController.Scattering;
		}
		set
		{
			ArtilleryShooterController artilleryShooterController = shooter as ArtilleryShooterController;
			artilleryShooterController.Scattering = value;
		}
	}
}
