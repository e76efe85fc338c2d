/*
 * Takes the shooter animation from a turret building container and does nothing for other
 * containers, without calling base setup.
 */
using UnityEngine;


public class GroundTurretShooterController : ShooterController {

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		TurretBuildingComponentsContainer container = ownerComponents as TurretBuildingComponentsContainer;
		if (container != null) {
			shooterAnimation = container.animation;
		}
	}
}
