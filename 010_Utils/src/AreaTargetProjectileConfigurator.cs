/*
 * Extends projectile settings with an area radius. The radius is resolved through
 * RemoteConfigurationCore, with the serialized field as fallback, and is stored and read along
 * with the base velocity.
 */
using UnityEngine;

public class AreaTargetProjectileConfigurator : ProjectileConfigurator {

	[SerializeField]
	private float areaRadius;

	private const string areaRadiusKey = "AreaRadius";

	public float AreaRadius {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, areaRadiusKey, areaRadius); }
	}

	protected override void StoreValuesToRemoteConfiguration () {
		base.StoreValuesToRemoteConfiguration();
		RemoteConfigurationCore.StoreObjectConfiguratorValue(areaRadiusKey, areaRadius.ToString());
	}

	protected override void ReadValuesFromRemoteConfiguration () {
		base.ReadValuesFromRemoteConfiguration();
		// Overwrites the field with the resolved value, so the field used as fallback now holds
		// it.
		areaRadius = AreaRadius;
	}

}
