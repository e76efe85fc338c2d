/*
 * Adds a view range to the damageable-object settings, resolved remotely with the serialized field
 * as fallback. Store and Read call the base first, then handle this one key.
 */
using UnityEngine;

public class FogRevealingObjectConfigurator : DamageableObjectConfigurator {

	[SerializeField]
	private float viewRange;

	private const string viewRangeKey = "ViewRange";

	public float ViewRange {
		get { return RemoteConfigurationCore.Instance.GetObjectsConfigurationValue(this, viewRangeKey, viewRange); }
	}

	protected override void StoreValuesToRemoteConfiguration () {
		base.StoreValuesToRemoteConfiguration();

		RemoteConfigurationCore.StoreObjectConfiguratorValue(viewRangeKey, viewRange.ToString());
	}

	protected override void ReadValuesFromRemoteConfiguration () {
		base.ReadValuesFromRemoteConfiguration();

		viewRange = ViewRange;
	}

}
