using System.Collections.Generic;
using System.Xml;
using UnityEngine;


/// <summary>
/// Reads campaign, level, match, condition and reward values from an arbitrarily nested tree,
/// flattened into lowercase slash-joined keys.
/// </summary>
public class RemoteLevels
{
	private Dictionary<string, string> configurationStorage;
	private readonly string rootElementName;
	
	public RemoteLevels(string rootElementName)
	{
		this.rootElementName = rootElementName;
	}

	#region Public Static Methods
	
	public static void BeginCampaign(LevelSequenceDescriptor levelsSequence)
	{
		RemoteConfigurationCore.BeginElement(levelsSequence.gameObject.name);
	}
	
	public static void StoreCampaignValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}
	
	public static void EndCampaign()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginLevel(LevelDescriptor level)
	{
		RemoteConfigurationCore.BeginElement(level.gameObject.name);
	}
	
	public static void StoreLevelValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}

	public static void EndLevel()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginMatch(LevelMatch match)
	{
		RemoteConfigurationCore.BeginElement(match.gameObject.name);
	}
	
	public static void StoreMatchValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}

	public static void EndMatch()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginMatchConditions(GameObject root, bool forVictory)
	{
		RemoteConfigurationCore.BeginElement(root.name);
		RemoteConfigurationCore.StorePropertyToCurrentElement("victory", forVictory ? "1" : "0");
	}
	
	public static void EndMatchConditions()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginMatchCondition(GCBase condition)
	{
		RemoteConfigurationCore.BeginElement(condition.GetType().Name);
	}
	
	public static void StoreMatchConditionValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}

	public static void EndMatchCondition()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginMatchRewards(GameObject root)
	{
		RemoteConfigurationCore.BeginElement(root.name);
	}
	
	public static void EndMatchRewards()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	public static void BeginMatchReward(RewardBase reward)
	{
		RemoteConfigurationCore.BeginElement(reward.GetType().Name);
	}
	
	public static void StoreMatchRewardValue(string key, string value)
	{
		RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
	}

	public static void EndMatchReward()
	{
		RemoteConfigurationCore.EndElement();
	}
	
	#endregion
	
	#region Public Methods
	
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
			
			// store all campaigns
			foreach (XmlElement campaignXmlElement in context.ChildNodes)
			{
				FillDictionary(campaignXmlElement, string.Empty);
			}
		}
	}
	
	#endregion
	
	#region Private Methods
	
	/// <summary>
	/// For a campaign "C" with level "L" having attribute "Speed", stores "c/l/speed".
	/// </summary>
	private void FillDictionary(XmlElement current, string keyPrefix)
	{
		// append own name at the end
		if (string.IsNullOrEmpty(keyPrefix))
		{
			keyPrefix = current.Name.ToLower();
		}
		else
		{
			keyPrefix = keyPrefix + "/" + current.Name.ToLower();
		}
		
		// store all attributes in dictionary
		foreach (XmlAttribute xmlParameter in current.Attributes)
		{
			var path = keyPrefix + "/" + xmlParameter.Name.ToLower();
			var value = xmlParameter.Value;
			
			// Keeps the first value seen for a path, so a second element with the same name cannot
			// override it.
			if (!configurationStorage.ContainsKey(path))
			{
				configurationStorage.Add(path, value);
			}
		}
		
		// store all child nodes in dictionary
		foreach (XmlElement child in current.ChildNodes)
		{
			FillDictionary(child, keyPrefix);
		}
	}
	
	/// <summary>
	/// Joins the names of this object and count ancestors, outermost first; count 1 on level "L"
	/// under "C" gives "c/l". Each ancestor must exist, or the parent access fails.
	/// </summary>
	private string UnwindNamesUpToLevelsCount(int count, GameObject current)
	{
		var result = current.name.ToLower();
		
		if (count > 0)
		{
			result = UnwindNamesUpToLevelsCount(count - 1, current.transform.parent.gameObject) + "/" + result;
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the campaign configuration value.
	/// </summary>
	/// <returns>
	/// The campaign configuration value.
	/// </returns>
	/// <param name='campaign'>
	/// Campaign.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetCampaignConfigurationValue(LevelSequenceDescriptor campaign, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			var path = UnwindNamesUpToLevelsCount(0, campaign.gameObject) + "/" + parameterName.ToLower(); 
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the level configuration value.
	/// </summary>
	/// <returns>
	/// The level configuration value.
	/// </returns>
	/// <param name='level'>
	/// Level.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetLevelConfigurationValue(LevelDescriptor level, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// Levels are expected to be direct children of their campaign object.
			var path = UnwindNamesUpToLevelsCount(1, level.gameObject) + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the match configuration value.
	/// </summary>
	/// <returns>
	/// The match configuration value.
	/// </returns>
	/// <param name='match'>
	/// Match.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetMatchConfigurationValue(LevelMatch match, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// Matches sit two levels below the campaign: campaign/level/match.
			var path = UnwindNamesUpToLevelsCount(2, match.gameObject) + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the match condition configuration value.
	/// </summary>
	/// <returns>
	/// The match condition configuration value.
	/// </returns>
	/// <param name='condition'>
	/// Condition.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetMatchConditionConfigurationValue(GCBase condition, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// The condition's own name is skipped in favour of its type name, matching
			// BeginMatchCondition, which opens its element with the type name.
			var path = UnwindNamesUpToLevelsCount(3, condition.gameObject) + "/" + condition.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	/// <summary>
	/// Gets the match reward configuration value.
	/// </summary>
	/// <returns>
	/// The match reward configuration value.
	/// </returns>
	/// <param name='reward'>
	/// Reward.
	/// </param>
	/// <param name='parameterName'>
	/// Parameter name.
	/// </param>
	public string GetMatchRewardConfigurationValue(RewardBase reward, string parameterName)
	{
		string result = null;
		
		if (configurationStorage != null)
		{
			// Same layout as conditions: three ancestors plus the reward's type name, so two
			// rewards of one type under the same parent share keys.
			var path = UnwindNamesUpToLevelsCount(3, reward.gameObject) + "/" + reward.GetType().Name.ToLower() + "/" + parameterName.ToLower();
			configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(path), out result);
		}
		
		return result;
	}
	
	#endregion
}
