/*
 * Fires one pooled anti-air missile per shot from the air weapon transform. In the Fire state,
 * TryToShoot works out the damage and stores it in preparedDamage before calling the base launch
 * step. AttachProjectile seats a missile at missileRoot. LaunchProjectile passes that missile the
 * stored damage and the target, places it in the world and launches it, then sets its mover's
 * acceleration and top speed from the two properties. No animation is used: shooterAnimation is
 * cleared and TryToAnimateShooting returns false.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;


public class MissileShooterController : ProjectilesShooterController {
	private MissileProjectile missile;
	private Transform missileRoot;
	private float missileAcceleration;
	private float missileMaxVelocity;
	private float preparedDamage;

	public MissileShooterController() {
		missileRoot = null;
	}

	// IShooter impl
	public override void SetComponents(GoComponentsContainer ownerComponents) {
		// Only a combined turret container supplies missileRoot. Otherwise it stays null and the
		// missile is parented to the scene root.
		CombinedTurretBuildingComponentsContainer container = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (container != null) {
			missileRoot = container.weaponTf_air;
		}
		shooterAnimation = null;
	}

	public override void SetTarget(ObvoNexGameObject target, bool forceSet = false) {
		base.SetTarget(target, forceSet);
		// Every call, whether forced or not, resets the state to Idle.
		state = ShooterState.Idle;
	}
	
	public override void StartFire(bool startFireImmediatly) {
		base.StartFire(startFireImmediatly);
	}

	public override void StopFire() {
		base.StopFire();
	}

	// ProjectilesShooterBase impl
	protected override bool TryToAnimateShooting(bool fireIsAllowed) {
		return false;
	}
	
	protected override bool TryToShoot() {
		if (state == ShooterState.Fire) {
			ObvoNexGameObject target = GetTarget();
			// The damage is fixed when the shot is requested and is kept for LaunchProjectile.
			preparedDamage = BattleControllers.GetDamageCalculator().CalculateDamage(this, target, 1);
			ProcessProjectileLaunch();
		}
		return false;
	}

	protected override bool AttachProjectile() {
		string poolName = GetProjectileName(0);
		missile = BattleControllers.GetProjectilesController().GetObjectForKey(poolName) as MissileProjectile;
		// Zeroing the local position and rotation puts the missile exactly on the weapon
		// transform.
		missile.transform.parent = missileRoot;
		missile.transform.localPosition = Vector3.zero;
		missile.transform.localRotation = Quaternion.identity;
		return true;
	}

	protected override bool LaunchProjectile() {
		ObvoNexGameObject target = GetTarget();
		missile.SetDamageValue(preparedDamage);
		missile.SetTargetObject(target);
		GameWorld.GetInstance().PlaceObject(missile.gameObject, null);
		missile.Launch(this);
		missile.ProjectileDoneObserver.Subscribe(OnMissileFreed);
		// The mover must be a LinerMotionMover. Acceleration and top speed are applied after
		// Launch.
		LinerMotionMover mover = missile.GetMover() as LinerMotionMover;
		mover.SetAcceleration(missileAcceleration);
		mover.SetMaxVelocity(missileMaxVelocity);
		return true;
	}

	private void OnMissileFreed(Projectile proj) {
		// Launched missiles are not tracked, so this only removes the subscription.
		proj.ProjectileDoneObserver.UnSubscribe(OnMissileFreed);
	}

	public override float ProjectileAcceleration {
		get { return missileAcceleration; }
		set { missileAcceleration = value; }
	}

	public override float ProjectileMaxVelocity {
		get { return missileMaxVelocity; }
		set { missileMaxVelocity = value; }
	}

	protected override string GetProjectileName(int id) {
		// For example, id 0 gives the pool key "missile_anti_air0".
		return "missile_anti_air" + id.ToString();
	}
}
