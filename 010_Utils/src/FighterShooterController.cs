/*
 * Holds at most one air-to-ground missile on the first weapon base. Reload takes one from the pool
 * reserved in SetComponents, attaches it and gives it the current target. StartFire launches the
 * held missile, and EmptyLoad detaches it without firing. Process, PostProcess and StopFire do
 * nothing.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;


public class FighterShooterController : ShooterController {
	private static readonly string projectilePoolName = "AirToGroundMissile";
	private static readonly string projectilePrefabResource = "missile_air_to_ground";

	private AirToGroundProjectile currentProjectile = null;
	private Transform attachPointTf;

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		base.SetComponents(ownerComponents);
		BattleControllers.GetProjectilesController().ReservePoolForKey(projectilePoolName, projectilePrefabResource);
		attachPointTf = ownerComponents.weaponBasesTf[0];
	}

	public override void Process() {
	}
	
	public override void PostProcess() {
	}

	public override void StartFire(bool startFireImmediatly) {
		// Does nothing without a prior Reload. After a launch the reference is dropped, so the
		// next shot needs another Reload.
		if (currentProjectile != null) {
			currentProjectile.Launch(this);
			currentProjectile = null;
		}
	}

	public override void StopFire() {		
	}

	public void Reload() {
		// Reload does nothing while a missile is held, so repeated calls take no extra pool
		// objects. The target is fixed here, at reload time, not at launch.
		if (currentProjectile == null) {
			currentProjectile = BattleControllers.GetProjectilesController().GetObjectForKey(projectilePoolName) as AirToGroundProjectile;
			currentProjectile.Attach(attachPointTf);
			currentProjectile.SetTargetObject(GetTarget());
		}		
	}

	public void EmptyLoad() {
		if (currentProjectile != null) {
			currentProjectile.Detach();
			currentProjectile = null;
		}
	}
}
