/*
 * Binds the scanner to the air weapon collider of a combined turret building; for any other owner
 * container this method assigns no collider.
 */
using UnityEngine;

public class AirTurretTargetScanner : TargetScanner
{
	public AirTurretTargetScanner()
	{
	}

	public override void SetComponents(GoComponentsContainer ownerComponents) {
		CombinedTurretBuildingComponentsContainer container = ownerComponents as CombinedTurretBuildingComponentsContainer;
		if (container != null && container.weaponColliderAir != null) {
			weaponCollider = container.weaponColliderAir.GetComponent<WeaponCollider>();
			weaponCollider.Init(this);
		}
	}
}
