/*
 * Drives the anti-air half of a combined turret building. Aiming is computed on invisible dummy
 * transforms, and the Sync overrides then copy each dummy's local rotation onto the matching
 * visible transform. SetComponents builds an X-axis rotator on the weapon dummy and a Y-axis
 * rotator on the base dummy, installs an air target scanner and a missile shooter. When the
 * components are not a combined turret container, the rotation, tilt and weapon-transform
 * overrides defer to the base controller.
 */
using UnityEngine;

public class AirTurretWeaponController : WeaponController
{
	public AirTurretWeaponController()
	{
	}

	public AirTurretWeaponController(ObvoNexGameObject owner, GoComponentsContainer components)
	{
		SetOwner(owner);
		SetComponents(components);
	}

	protected override void SyncWeaponRotation()
	{
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			combinedTurretBuildingComponentsContainer.weaponBaseTf_air.localRotation = combinedTurretBuildingComponentsContainer.weaponBaseTf_air_Dummy.localRotation;
		}
		else
		{
			base.SyncWeaponRotation();
		}
	}

	protected override void SyncWeaponTilt()
	{
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			combinedTurretBuildingComponentsContainer.weaponTf_air.localRotation = combinedTurretBuildingComponentsContainer.weaponTf_air_Dummy.localRotation;
		}
		else
		{
			base.SyncWeaponRotation();
		}
	}

	protected override Transform GetWeaponTransform()
	{
		Transform result = null;
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			// Aiming is measured from the dummy rather than the visible part, so it matches the
			// transforms that the rotators built in SetComponents actually turn.
			result = combinedTurretBuildingComponentsContainer.weaponTf_air_Dummy;
		}
		else
		{
			result = base.GetWeaponTransform();
		}
		return result;
	}

	public string[] ProjectilePrefabNames
	{
		get
		{
			// Precondition: SetComponents must already have installed a MissileShooterController,
			// since the cast result is used directly.
			MissileShooterController missileShooterController = shooter as MissileShooterController;
			return missileShooterController.ProjectilePrefabNames;
		}
		set
		{
			MissileShooterController missileShooterController = shooter as MissileShooterController;
			missileShooterController.ProjectilePrefabNames = value;
		}
	}

	public override void SetComponents(GoComponentsContainer components)
	{
		CombinedTurretBuildingComponentsContainer combinedTurretBuildingComponentsContainer = components as CombinedTurretBuildingComponentsContainer;
		if (combinedTurretBuildingComponentsContainer != null)
		{
			ownerComponents = components;
			xRotator = new GameObjectRotator(combinedTurretBuildingComponentsContainer.weaponTf_air_Dummy, MathUtils.CartesianAxis.X_AXIS);
			yRotator = new GameObjectRotator(combinedTurretBuildingComponentsContainer.weaponBaseTf_air_Dummy, MathUtils.CartesianAxis.Y_AXIS);
			this.ReplaceTargetScanner<AirTurretTargetScanner>();
			// The new scanner gets this controller's reachable-layer mask so that it filters on
			// the same battle layers as the weapon.
			scanner.ReachableBattleLayersMask = reachableBattleLayersMask;
		}
		// This runs for every container type, so a non-combined container still gets a missile
		// shooter, though no rotators or scanner from this method.
		this.ReplaceShooterController<MissileShooterController>();
	}
}
