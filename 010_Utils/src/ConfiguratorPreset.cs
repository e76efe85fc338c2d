/*
 * Preset prefab whose direct children's ObjectConfiguratorBase components are written to or read
 * from the remote configuration; children without one are skipped.
 */
using UnityEngine;

public class ConfiguratorPreset : MonoBehaviour, IRemoteConfigurationSeriazable {

	public ConfiguratorPreset() {
	}

	public void StoreToRemoteConfiguration() {
		// Only storing is framed by the Begin and End preset calls, with the children's output in
		// between; reading has no such frame.
		RemoteConfigurationCore.BeginObjectConfiguratorPreset(this);

		Transform presetTransform = transform;
		for (int i = 0; i < presetTransform.childCount; i++) {
			IRemoteConfigurationSeriazable configurator = presetTransform.GetChild(i).GetComponent<ObjectConfiguratorBase>();
			if (configurator != null) {
				configurator.StoreToRemoteConfiguration();
			}
		}

		RemoteConfigurationCore.EndObjectConfiguratorPreset();
	}

	public void ReadFromRemoteConfiguration() {
		Transform presetTransform = transform;
		for (int i = 0; i < presetTransform.childCount; i++) {
			IRemoteConfigurationSeriazable configurator = presetTransform.GetChild(i).GetComponent<ObjectConfiguratorBase>();
			if (configurator != null) {
				configurator.ReadFromRemoteConfiguration();
			}
		}
	}
}
