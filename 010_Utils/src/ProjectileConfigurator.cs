/*
 * Configures a projectile's velocity, resolved through RemoteConfigurationCore with the serialized
 * field as fallback. Store publishes it as text, and Read writes the resolved value back into the
 * field.
 */
using UnityEngine;

public class ProjectileConfigurator : ObjectConfiguratorBase {

	[SerializeField]
	private float velocity;

	private const string velocityKey = "Velocity";

	public float Velocity {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, velocityKey, velocity); }
	}

	protected override void StoreValuesToRemoteConfiguration () {
		RemoteConfigurationCore.StoreObjectConfiguratorValue(velocityKey, velocity.ToString());
	}

	protected override void ReadValuesFromRemoteConfiguration () {
		velocity = Velocity;
	}

}
