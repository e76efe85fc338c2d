/*
 * Keeps the active object configurators. SetConfiguration loads a preset prefab from Resources and
 * indexes each direct child that carries an ObjectConfiguratorBase by its GameObject name;
 * GetConfigurator looks them up by that name. Each new instance becomes the static self.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/**
 * Хранит указатели на текущие активные конфигураторы объектов
 */ 
public class ConfiguratorController {
	private static ConfiguratorController self;
	
	private ConfiguratorPreset configurationPreset;
	private Dictionary<String, ObjectConfiguratorBase> configurators;
	
	
	public ConfiguratorController() {
		self = this;

		configurationPreset = null;
		configurators = new Dictionary<string, ObjectConfiguratorBase>();
	}
	
	public void SetConfiguration(string configurationName) {
		// Cleared first, so a failed load leaves no configurators; configurationPreset keeps its
		// old value only when the prefab itself fails to load.
		configurators.Clear();
		
		GameObject configurationPresetGameObject = Resources.Load<GameObject>("ConfiguratorPresets/" + configurationName);
		if (configurationPresetGameObject != null) {
			
			configurationPreset = configurationPresetGameObject.GetComponent<ConfiguratorPreset>();
			if (configurationPreset != null) {
				for (int i = 0; i < configurationPreset.transform.childCount; i++) {
					Transform child = configurationPreset.transform.GetChild(i);
					if (child != null) {
	
						ObjectConfiguratorBase configurator = child.gameObject.GetComponent<ObjectConfiguratorBase>();
						if (configurator != null) {
							// Add throws if two children share a name.
							configurators.Add(child.gameObject.name, configurator);
						}
					}
				}
			} else {
				DebugExtension.Log("Configuration Preset not defined!");
			}			
		} else {
			DebugExtension.Log("Configuration Preset not defined!");
		}
	}
	
	public ObjectConfiguratorBase GetConfigurator(String aliace) {
		ObjectConfiguratorBase retVal = null;
		// Null or empty names return null without logging; unknown names log an error and return
		// null.
		if (aliace != null && aliace.Length > 0) {
			if (configurators.ContainsKey(aliace)) {
				configurators.TryGetValue(aliace, out retVal);
			} else {
				DebugExtension.LogError("CONFIGURATOR NOT FOUND!: " + aliace);
			}
		}
			
		return retVal;
	}
	
}
