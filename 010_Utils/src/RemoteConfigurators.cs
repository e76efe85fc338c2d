/*
 * Covers both sides of configurator settings. Static Begin/Store/End calls forward to
 * RemoteConfigurationCore to write nested elements, first the preset, then the configurator, then
 * its key/value properties. The instance reads such a document back into a flat map of lowercase
 * paths. GetConfigurationValue returns null until an Append has found the section.
 */
using System.Collections.Generic;
using System.Xml;


public class RemoteConfigurators
{
	private Dictionary<string, string> configurationStorage;
	private readonly string rootElementName;
	
	public RemoteConfigurators(string rootElementName)
	{
		this.rootElementName = rootElementName;
	}
	
	#region Public Static Methods
	
	public static void BeginConfiguratorPreset(ConfiguratorPreset preset)
	{
		RemoteConfigurationCore.BeginElement(preset.gameObject.name);
	}
	
	public static void EndConfiguratorPreset()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginConfigurator(ObjectConfiguratorBase configurator)
	{
		RemoteConfigurationCore.BeginElement(configurator.gameObject.name);
	}
	
	public static void StoreConfigurationValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void EndConfigurator()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Reads exactly three levels under the section: preset element, configurator element and
	/// attribute, keyed as preset/configurator/attr in lower case. Deeper nodes are ignored, every
	/// child node is cast to XmlElement, and a key already present keeps its first value across
	/// repeated calls.
	/// </summary>
	public void Append(XmlDocument xml)
	{
		// start at root context
		var context = XmlUtils.GetChildByName(xml.DocumentElement.ChildNodes, rootElementName) as XmlElement;
		
		if (context != null)
		{
			if (configurationStorage == null)
			{
				configurationStorage = new Dictionary<string, string>();
			}
			
			// store all configurators
			foreach (XmlElement configuratorPresetXmlElement in context.ChildNodes)
			{
				foreach (XmlElement configuratorXmlElement in configuratorPresetXmlElement.ChildNodes)
				{
					foreach (XmlAttribute configuratorConfigurationXmlParameter in configuratorXmlElement.Attributes)
					{
						var path = configuratorPresetXmlElement.Name.ToLower() 
							+ "/" + configuratorXmlElement.Name.ToLower() 
								+ "/" + configuratorConfigurationXmlParameter.Name.ToLower();
						var value = configuratorConfigurationXmlParameter.Value;
						
						if (!configurationStorage.ContainsKey(path))
						{
							configurationStorage.Add(path, value);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Gets the configuration value.
	/// </summary>
	/// <returns>
	/// Configuration value or null if no values found.
	/// </returns>
	public string GetConfigurationValue(ObjectConfiguratorBase configurator, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// The preset is taken to be the configurator's transform parent, which matches the
			// nesting written by BeginConfiguratorPreset and BeginConfigurator.
			var preset = configurator.transform.parent.gameObject;
			var path = preset.name.ToLower() + "/" + configurator.gameObject.name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	#endregion
}
