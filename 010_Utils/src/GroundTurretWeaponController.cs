/*
 * Drives the ground half of a combined turret building. Yaw is computed on a dummy base and copied
 * onto the visible base. Tilt sync is empty, so this controller never pitches the visible weapon.
 * SetComponents acts only on combined turret containers and does not call the base, so any other
 * container leaves the controller unconfigured. The fire range is taken from the installed
 * scanner's scanning range.
 */
using UnityEngine;

public class GroundTurretWeaponController : WeaponController
{
	public GroundTurretWeaponController()
	{
	}

	public GroundTurretWeaponController(ObvoNexGameObject owner, GoComponentsContainer components)
	{
		SetOwner(owner);
		SetComponents(components);
	}

	protected override void SyncWeaponRotation()
	{
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			combinedTurretBuildingComponentsContainer.weaponBaseTf_ground.localRotation = combinedTurretBuildingComponentsContainer.weaponBaseTf_ground_Dummy.localRotation;
		}
		else
		{
			base.SyncWeaponRotation();
		}
	}

	protected override void SyncWeaponTilt()
	{
	}

	protected override Transform GetWeaponTransform()
	{
		Transform result = null;
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			// Aim is measured from the weapon dummy that the X rotator turns.
			result = combinedTurretBuildingComponentsContainer.weaponTf_ground_Dummy;
		}
		else
		{
			result = base.GetWeaponTransform();
		}
		return result;
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = components as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			ownerComponents = components;
			this.ReplaceShooterController<GroundTurretShooterController>();
			xRotator = new GameObjectRotator(combinedTurretBuildingComponentsContainer.weaponTf_ground_Dummy, MathUtils.CartesianAxis.X_AXIS);
			yRotator = new GameObjectRotator(combinedTurretBuildingComponentsContainer.weaponBaseTf_ground_Dummy, MathUtils.CartesianAxis.Y_AXIS);
			this.ReplaceTargetScanner<GroundTurretTargetScanner>();
			// The scanner is given this controller's layer mask so that it only finds targets on
			// reachable battle layers.
			scanner.ReachableBattleLayersMask = reachableBattleLayersMask;
			// This must follow the scanner replacement, because the range is read from the new
			// scanner.
			FireRange = scanner.GetScanningRange();
		}
	}
}
