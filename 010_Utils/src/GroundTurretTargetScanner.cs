/*
 * Binds the scanner to the ground weapon collider of a combined turret building; for any other
 * owner container this method assigns no collider.
 */
using UnityEngine;

public class GroundTurretTargetScanner : TargetScanner
{
	public GroundTurretTargetScanner()
	{
	}

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		CombinedTurretBuildingComponentsContainer container = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (container != null && container.weaponColliderGround != null) {
			weaponCollider = container.weaponColliderGround.GetComponent<WeaponCollider>();
			weaponCollider.Init(this);
		}
	}
}
