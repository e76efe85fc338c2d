/*
 * Aims and fires a missile launcher with a yaw rotator and a pitch rotator. Each physics step
 * updates the scanner and steers the rotators in ProcessTarget. While enabled, it also decides
 * Lock or Seek. The shooter runs only when the target can be reached by fire. Rendering frames
 * apply rotation and tilt when battle updates are enabled, and PreFixedUpdate completes them
 * before physics. A disabled launcher keeps reporting Enabled until its rotators finish returning.
 * It also exposes shooter settings and attached-missile handling.
 */
using UnityEngine;

public class MissileLauncherWeaponController : WeaponController
{
	/// <summary>
	/// Pitch limit in degrees, applied to targets at or beyond FireRange and used as the idle pitch
	/// when enabled.
	/// </summary>
	private static float MAX_WEAPON_ANGLE = 45f;

	public MissileLauncherWeaponController()
	{
	}

	protected MissileLauncherShooterController GetShooterController()
	{
		// This returns null if SetComponents has not yet installed the launcher shooter.
		return shooter as MissileLauncherShooterController;
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		base.SetComponents(components);
		this.ReplaceShooterController<MissileLauncherShooterController>();
	}

	public override void Update()
	{
		if (BattleControllers.AreUpdatesEnabled)
		{
			RotateWeapon();
			TiltWeapon();
		}
		// The shooting animation follows reachability every frame, independent of
		// AreUpdatesEnabled.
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
		// A launcher that is winding down after disable still counts as Enabled here, so it keeps
		// updating its lock state.
		if (Enabled)
		{
			CheckTargetLock();
		}
		if (CanTargetBeReachedByFire())
		{
			shooter.Process();
		}
	}

	protected override void ProcessTarget()
	{
		// With a reachable target, both axes aim at it. Enabled without one, yaw goes to 0 and
		// pitch to -45. When disabled, both go to 0.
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
		Vector3 toTarget = target.GetSimulationPosition() - GetOwner().GetSimulationPosition();
		// Working in the owner's local space makes the yaw relative to the owner's facing, not to
		// the world.
		Vector3 localDirection = ownerComponents.ownTf.InverseTransformDirection(toTarget);
		localDirection.Normalize();
		Quaternion quaternion = Quaternion.FromToRotation(Vector3.forward, localDirection);
		zero.y = quaternion.eulerAngles.y;
		float magnitude = toTarget.magnitude;
		// Pitch scales with distance up to the cap. With FireRange 80, a target 20 away gives
		// 20/80*45 = 11.25, so x = -11.25; anything beyond 80 gives -45.
		float num = (!(magnitude > FireRange)) ? (magnitude / FireRange * MAX_WEAPON_ANGLE) : MAX_WEAPON_ANGLE;
		zero.x = 0f - num;
		return zero;
	}

	protected override void CheckTargetLock()
	{
		if (!HasTarget(true))
		{
			SetState(WeaponState.Seek);
			return;
		}
		Vector2 eulerAnglesToTarget = GetEulerAnglesToTarget();
		// Lock is set only when both rotators are within their own tolerance of the computed
		// angles; otherwise the state is Seek.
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
		// The animated flag is always passed to the base as false.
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
				// Example: after Enable(false) with the yaw still turning, this stays true until
				// both IsRotationDone checks pass.
				flag = !(xRotator.IsRotationDone() && yRotator.IsRotationDone());
			}
			return flag;
		}
	}

	public void RemoveAllAttachedMissiles()
	{
		// Delegates to the shooter, which owns the attached missiles.
		GetShooterController().RemoveAllAttachedMissiles();
	}

	public string[] ProjectilePrefabNames
	{
		get
		{
			MissileLauncherShooterController missileLauncherShooterController = shooter as MissileLauncherShooterController;
			return missileLauncherShooterController.ProjectilePrefabNames;
		}
		set
		{
			MissileLauncherShooterController missileLauncherShooterController = shooter as MissileLauncherShooterController;
			missileLauncherShooterController.ProjectilePrefabNames = value;
		}
	}

	public ScatteringFieldWithObjectsCollection ShooterScattering
	{
		get
		{
			MissileLauncherShooterController missileLauncherShooterController = shooter as MissileLauncherShooterController;
			return missileLauncherShooterController.Scattering;
		}
		set
		{
			MissileLauncherShooterController missileLauncherShooterController = shooter as MissileLauncherShooterController;
			missileLauncherShooterController.Scattering = value;
		}
	}

	public int ShooterMissileAttachNodesCount
	{
		get
		{
			MissileLauncherShooterController missileLauncherShooterController = shooter as MissileLauncherShooterController;
			// Read-only count taken from the shooter.
			return missileLauncherShooterController.MissileAttachNodesCount;
		}
	}
}
