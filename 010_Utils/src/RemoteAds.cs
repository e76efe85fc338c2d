/*
 * Flattens one named section of a remote configuration XML into a dictionary keyed by lowercase,
 * slash-separated paths. It then finds ad, timer, counter and reward settings by rebuilding those
 * paths from the Unity object hierarchy. The static Begin/Store/End methods work in the other
 * direction: they pass element names and properties to RemoteConfigurationCore. Element names come
 * from game object names or, for rewards, from the reward's type name. Every lookup returns null
 * until Append has loaded a matching section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class RemoteAds
{
    /// <summary>
    /// Maps each path to its value and is filled by Append. It stays null until a document
    /// containing the root section arrives, which is what every getter checks first.
    /// </summary>
    private Dictionary<string, string> configurationStorage;
    /// <summary>
    /// Name of the child of the document element that Append reads.
    /// </summary>
    private readonly string rootElementName;

    public RemoteAds(string rootElementName)
	{
        this.rootElementName = rootElementName;
	}

    public static void BeginAds(AdShowingTimersController ads)
    {
        RemoteConfigurationCore.BeginElement(ads.gameObject.name);
    }

    public static void StoreAdsValue(string key, string value)
    {
        RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
    }

    public static void EndAds()
    {
        RemoteConfigurationCore.EndElement();
    }

    public static void BeginTimer(GameObject root)
    {
        RemoteConfigurationCore.BeginElement(root.name);
    }

    public static void StoreTimerValue(string key, string value)
    {
        RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
    }

    public static void EndTimer()
    {
        RemoteConfigurationCore.EndElement();
    }

    public static void BeginCounter(GameObject root)
    {
        RemoteConfigurationCore.BeginElement(root.name);
    }

    public static void StoreCounterValue(string key, string value)
    {
        RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
    }

    public static void EndCounter()
    {
        RemoteConfigurationCore.EndElement();
    }

    public static void BeginAdsRewards(GameObject root)
    {
        RemoteConfigurationCore.BeginElement(root.name);
    }

    public static void EndAdsRewards()
    {
        RemoteConfigurationCore.EndElement();
    }

    public static void BeginAdReward(RewardBase reward)
    {
        // Named after the reward's runtime type, which matches the type-name segment that
        // GetAdRewardConfigurationValue puts in its key.
        RemoteConfigurationCore.BeginElement(reward.GetType().Name);
    }

    public static void StoreAdRewardValue(string key, string value)
    {
        RemoteConfigurationCore.StorePropertyToCurrentElement(key, value);
    }

    public static void EndAdReward()
    {
        RemoteConfigurationCore.EndElement();
    }

    /// <summary>
    /// Only direct children of the document element are searched. If none has the root name,
    /// nothing changes. The storage is created once and then reused, so several documents can be
    /// appended. Because FillDictionary skips keys already present, the first document to define a
    /// path keeps its value.
    /// </summary>
    public void Append(XmlDocument xml)
    {
        XmlElement rootElement = XmlUtils.GetChildByName(xml.DocumentElement.ChildNodes, rootElementName) as XmlElement;

        if (rootElement != null)
        {
            if (configurationStorage == null)
            {
                this.configurationStorage = new Dictionary<string, string>();
            }

            // Each top-level element starts its own path, so the root section's name is not part
            // of any key.
            foreach (XmlElement appElement in rootElement.ChildNodes.OfType<XmlElement>())
            {
                FillDictionary(appElement, string.Empty);
            }
        }
    }

    /// <summary>
    /// Builds keys depth-first by joining lowercased element names with '/' and ending with the
    /// attribute name. For &lt;Ads&gt;&lt;Timer Delay="30"/&gt;&lt;/Ads&gt; under the root, it
    /// stores ads/timer/delay -&gt; 30. An element with no attributes adds no key but still extends
    /// the path for its children.
    /// </summary>
    private void FillDictionary(XmlElement current, string keyPrefix)
    {
        if (string.IsNullOrEmpty(keyPrefix))
        {
            keyPrefix = current.Name.ToLower();
        }
        else
        {
            keyPrefix = keyPrefix + "/" + current.Name.ToLower();
        }

        foreach (XmlAttribute atr in current.Attributes)
        {
            string key = keyPrefix + "/" + atr.Name.ToLower();

            // Names are lowercased, so Delay and delay collide, as do two sibling elements with
            // the same name. In each case the first value seen is kept.
            if (!configurationStorage.ContainsKey(key))
            {
                configurationStorage.Add(key, atr.Value);
            }
        }

        foreach (XmlElement element in current.ChildNodes.OfType<XmlElement>())
        {
            FillDictionary(element, keyPrefix);
        }
    }

    #region public GetConfigurationValue(...)

    /// <summary>
    /// Returns the object's lowercase name preceded by the names of count ancestors, outermost
    /// first. With count 1, an object Timer under Ads gives ads/timer. The object needs at least
    /// count ancestors, because a missing parent throws.
    /// </summary>
    private string UnwindNamesUpToLevelsCount(int count, GameObject current)
    {
        string fullName = current.name.ToLower();
        if (count > 0)
        {
            fullName = UnwindNamesUpToLevelsCount(count - 1, current.transform.parent.gameObject) + "/" + fullName;
        }

        return fullName;
    }

    public string GetGlobalAdsConfigurationValue(AdShowingTimersController controller, string parameterName)
    {
        string parameterValue = null;

        if (configurationStorage != null)
        {
            // The key is controller name then parameter, so Ads with Interval gives ads/interval,
            // which is then passed through CorrectIdentifierString. If the key is missing, the
            // result stays null.
            string key = controller.gameObject.name.ToLower() + "/" + parameterName.ToLower();
            configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(key), out parameterValue);
        }

        return parameterValue;
    }

    public string GetAdsTimerConfigurationValue(AdTimer timer, string parameterName)
    {
        string parameterValue = null;

        if (configurationStorage != null)
        {
            // The unwound path already ends with the timer's name, and the name is appended once
            // more. So a timer Timer under Ads asking for Delay looks up ads/timer/timer/delay.
            string key = UnwindNamesUpToLevelsCount(1, timer.gameObject) + "/" + timer.gameObject.name.ToLower() + "/" + parameterName.ToLower();
            configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(key), out parameterValue);
        }

        return parameterValue;
    }

    public string GetAdsCounterConfigurationValue(AdCounter counter, string parameterName)
    {
        string parameterValue = null;

        if (configurationStorage != null)
        {
            // Same shape as the timer key: the parent, the counter's name twice, then the
            // parameter.
            string key = UnwindNamesUpToLevelsCount(1, counter.gameObject) + "/" + counter.gameObject.name.ToLower() + "/" + parameterName.ToLower();
            configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(key), out parameterValue);
        }

        return parameterValue;
    }

    public string GetAdRewardConfigurationValue(RewardBase reward, string parameterName)
    {
        string parameterValue = null;

        if (configurationStorage != null)
        {
            // The key spans three ancestors, the object's name twice, the reward type name and the
            // parameter. The reward object must therefore sit at least three levels deep.
            string key = string.Concat(UnwindNamesUpToLevelsCount(3, reward.gameObject), "/", reward.gameObject.name.ToLower(), "/", reward.GetType().Name.ToLower(), "/", parameterName.ToLower());
            configurationStorage.TryGetValue(RemoteConfigurationCore.CorrectIdentifierString(key), out parameterValue);
        }

        return parameterValue;
    }

    #endregion
}
