/*
 * Builds a remote configuration XML file from game objects through static Begin, Store and End
 * calls, and reads values back from loaded XML through a lazily created singleton, with an
 * optional per-object cache. Saving uses shared static state. BeginConfigurationSave creates a
 * document with a RemoteConfiguration root, each Begin pushes an element onto a stack, each End
 * pops it and attaches it to its parent or, for a section, to the root, and EndConfigurationSave
 * writes the file. The per-kind save calls for presets, campaigns, levels, matches, ads and shop
 * items forward to static methods of four holder classes, while loading parses each stream or byte
 * array and appends it to four instance holders of those same types. The getters look in the
 * weakly held cache by Unity instance ID and parameter name, unless told not to, then fall back to
 * a holder, cache what they find, and otherwise return the caller's default.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using UnityEngine;

/// <summary>
/// Two kinds of API live side by side here: the static save API needs no instance, while loading
/// and lookup go through Instance.
/// </summary>
public class RemoteConfigurationCore
{
	/// <summary>
	/// Names of the four top-level sections. The save side uses them as element names, and Clear
	/// passes the same strings to the holder constructors.
	/// </summary>
	static readonly private string campaignsConfiguratorsRootName = "CampaignsConfigurators";
	static readonly private string objectsConfiguratorsRootName = "ObjectsConfigurators";
	static readonly private string shopConfiguratorsRootName = "ShopConfigurators";
	static readonly private string adsConfiguratorsRootName = "AdsConfigurators";

	/// <summary>
	/// Backing field for Instance. It stays null until the first access and becomes null again
	/// after Deinit.
	/// </summary>
	static RemoteConfigurationCore self;

	//for saving configuration stuff
	static string pathNameToSaveConf;
	/// <summary>
	/// Document under construction between BeginConfigurationSave and EndConfigurationSave. It is
	/// null outside that window, so BeginElement or a section End method called then throws
	/// NullReferenceException.
	/// </summary>
	static XmlDocument xmlToSave;
	/// <summary>
	/// Open elements, with the innermost on top. The stack is static and is not reset by
	/// EndConfigurationSave or Deinit, so every Begin must be matched by an End, or leftover
	/// elements stay on it for the next save.
	/// </summary>
	static Stack<XmlElement> elementsStack = new Stack<XmlElement>();

	//for loading configuration stuff
	private RemoteConfigurators objectsConfigurators;
	/// <summary>
	/// Holders for loaded data, one per section. Clear replaces all four together, and every loaded
	/// document is appended to each of them.
	/// </summary>
	private RemoteLevels campaignsConfigurators;
	private RemoteProducts shopConfigurators;
	private RemoteAds adsConfigurators;

	/// <summary>
	/// Weak reference to a cache object supplied from outside, so this singleton does not keep the
	/// cache alive. Once the cache is collected, every cache read and write here does nothing and
	/// lookups go straight to the holders.
	/// </summary>
	WeakReference rcCacheRef;

	/// <summary>
	/// Creates the singleton on first access, without locking. The constructor runs Clear, so a new
	/// instance starts with four empty holders and no cache.
	/// </summary>
	static public RemoteConfigurationCore Instance
	{
		get
		{
			if (self == null)
			{
				self = new RemoteConfigurationCore();
			}

			return self;
		}
	}

	/// <summary>
	/// Drops the singleton, so the next Instance access builds a fresh one with empty holders and
	/// no cache reference. The static save fields are left as they are.
	/// </summary>
	static public void Deinit()
	{
		self = null;
	}

	/// <summary>
	/// Makes an identifier usable as an XML name by replacing each space with an underscore, so
	/// "Max Speed" becomes "Max_Speed". Other characters pass through unchanged, and a null id
	/// throws NullReferenceException.
	/// </summary>
	static public string CorrectIdentifierString(string id)
	{
		return id.Replace(' ', '_');
	}

	/// <summary>
	/// The constructor is private, so instances come only from Instance.
	/// </summary>
	RemoteConfigurationCore()
	{
		Clear();
	}

	//configuration save

	static public void BeginConfigurationSave(string pathName)
	{
		// Only the path is remembered here. Nothing is written until EndConfigurationSave, so an
		// abandoned save leaves any existing file as it was.
		pathNameToSaveConf = pathName;
		xmlToSave = new XmlDocument();
		// The loaded text has no XML declaration, so the RemoteConfiguration element is the
		// document's FirstChild. The section End methods rely on this to attach finished sections.
		xmlToSave.LoadXml("<RemoteConfiguration></RemoteConfiguration>");
	}

	static public void EndConfigurationSave()
	{
		// The whole tree is written in one call. If Save throws, the two fields below are not
		// reset, and the session stays open.
		xmlToSave.Save(pathNameToSaveConf);
		// Clearing both fields ends the session; any further element call needs a new
		// BeginConfigurationSave first.
		pathNameToSaveConf = null;
		xmlToSave = null;
	}

	static public void BeginElement(string elementName)
	{
		// The element is created detached and only pushed here. It joins the tree when its End
		// call pops it and attaches it.
		elementsStack.Push(xmlToSave.CreateElement(CorrectIdentifierString(elementName)));
	}

	static public void EndElement()
	{
		// Pops the finished element and appends it to the element now on top, which is its parent.
		// This needs at least two open elements; closing an outermost section this way empties the
		// stack, and Peek throws InvalidOperationException, which is why sections have their own
		// End methods.
		XmlElement topElement = elementsStack.Pop() as XmlElement;
		elementsStack.Peek().AppendChild(topElement);
	}

	static public void StorePropertyToCurrentElement(string key, string value)
	{
		// Sets an attribute on the innermost open element. Storing the same key twice keeps only
		// the last value, and only the key goes through CorrectIdentifierString; the value is
		// stored exactly as given.
		elementsStack.Peek().SetAttribute(CorrectIdentifierString(key), value);
	}

	static public void BeginObjectsConfiguratorsSection()
	{
		// Opens the objects section as an ordinary stack element. Everything begun before
		// EndObjectsConfiguratorsSection nests inside it.
		BeginElement(objectsConfiguratorsRootName);
	}

	static public void EndObjectsConfiguratorsSection()
	{
		// Pops the section and attaches it directly to the RemoteConfiguration root instead of to
		// another stack element. Sections therefore appear under the root in the order they are
		// ended.
		xmlToSave.FirstChild.AppendChild(elementsStack.Pop());
	}

	static public void BeginObjectConfiguratorPreset(ConfiguratorPreset preset)
	{
		// The preset and configurator methods are one-line forwards to static methods on
		// RemoteConfigurators. They add no checks, so Begin, Store and End order is left to the
		// caller and to RemoteConfigurators.
		RemoteConfigurators.BeginConfiguratorPreset(preset);
	}

	static public void EndObjectConfiguratorPreset()
	{
		RemoteConfigurators.EndConfiguratorPreset();
	}

	static public void BeginObjectConfigurator(ObjectConfiguratorBase configurator)
	{
		RemoteConfigurators.BeginConfigurator(configurator);
	}

	static public void StoreObjectConfiguratorValue(string key, string value)
	{
		// Key and value are handed over unchanged; any identifier correction happens, if at all,
		// inside RemoteConfigurators.
		RemoteConfigurators.StoreConfigurationValue(key, value);
	}

	static public void EndObjectConfigurator()
	{
		RemoteConfigurators.EndConfigurator();
	}

	static public void BeginCampaignsCofiguratorsSection()
	{
		// Opens the campaigns section. The campaign, level, match, condition and reward calls made
		// before EndCampaignsConfiguratorsSection all forward to static methods on RemoteLevels.
		BeginElement(campaignsConfiguratorsRootName);
	}

	static public void EndCampaignsConfiguratorsSection()
	{
		// Attaches to the root in the same way as the objects section.
		xmlToSave.FirstChild.AppendChild(elementsStack.Pop());
	}

	static public void BeginCampaignConfigurator(LevelSequenceDescriptor campaign)
	{
		// Campaign, level and match each come as a Begin, Store and End trio. This class forwards
		// them without tracking which one is open.
		RemoteLevels.BeginCampaign(campaign);
	}

	static public void EndCampaignConfigurator()
	{
		RemoteLevels.EndCampaign();
	}

	static public void StoreCampaignConfiguratorValue(string key, string value)
	{
		RemoteLevels.StoreCampaignValue(key, value);
	}

	static public void BeginLevelConfigurator(LevelDescriptor level)
	{
		RemoteLevels.BeginLevel(level);
	}

	static public void EndLevelConfigurator()
	{
		RemoteLevels.EndLevel();
	}

	static public void StoreLevelConfiguratorValue(string key, string value)
	{
		RemoteLevels.StoreLevelValue(key, value);
	}

	static public void BeginMatchConfigurator(LevelMatch match)
	{
		RemoteLevels.BeginMatch(match);
	}

	static public void EndMatchCofigurator()
	{
		RemoteLevels.EndMatch();
	}

	static public void StoreMatchConfiguratorValue(string key, string value)
	{
		RemoteLevels.StoreMatchValue(key, value);
	}

	static public void BeginMatchConditionsSection(GameObject root, bool forVictory)
	{
		// forVictory is passed through unchanged to RemoteLevels.BeginMatchConditions, which
		// decides what it selects.
		RemoteLevels.BeginMatchConditions(root, forVictory);
	}

	static public void EndMatchConditionsSection()
	{
		RemoteLevels.EndMatchConditions();
	}

	static public void BeginMatchConditionConfigurator(GCBase condition)
	{
		RemoteLevels.BeginMatchCondition(condition);
	}

	static public void EndMatchConditionConfigurator()
	{
		RemoteLevels.EndMatchCondition();
	}

	static public void StoreMatchConditionConfiguratorValue(string key, string value)
	{
		RemoteLevels.StoreMatchConditionValue(key, value);
	}

	static public void BeginMatchRewardsSection(GameObject root)
	{
		// The rewards section takes a GameObject root, while each reward inside it is begun with
		// its RewardBase.
		RemoteLevels.BeginMatchRewards(root);
	}

	static public void EndMatchRewardsSection()
	{
		RemoteLevels.EndMatchRewards();
	}

	static public void BeginMatchRewardConfigurator(RewardBase reward)
	{
		RemoteLevels.BeginMatchReward(reward);
	}

	static public void EndMatchRewardConfigurator()
	{
		RemoteLevels.EndMatchReward();
	}

	static public void StoreMatchRewardConfiguratorValue(string key, string value)
	{
		RemoteLevels.StoreMatchRewardValue(key, value);
	}

	// ads configuration serialization

	static public void BeginAdsConfiguratorsSection()
	{
		// Opens the ads section. The controller, timer, counter and ad reward calls that follow
		// forward to RemoteAds.
		BeginElement(adsConfiguratorsRootName);
	}

	static public void EndAdsConfiguratorsSection()
	{
		// As with the other sections, the ads element is attached straight to the root.
		xmlToSave.FirstChild.AppendChild(elementsStack.Pop());
	}

	static public void BeginAdsConfigurator(AdShowingTimersController controller)
	{
		RemoteAds.BeginAds(controller);
	}

	static public void EndAdsConfigurator()
	{
		RemoteAds.EndAds();
	}

	static public void StoreAdsConfiguratorValue(string key, string value)
	{
		RemoteAds.StoreAdsValue(key, value);
	}

	static public void BeginAdsTimerConfigurator(GameObject root)
	{
		// Timers and counters are begun from a GameObject root rather than from the timer or
		// counter object itself.
		RemoteAds.BeginTimer(root);
	}

	static public void EndAdsTimerConfigurator()
	{
		RemoteAds.EndTimer();
	}

	static public void StoreAdsTimerConfiguratorValue(string key, string value)
	{
		RemoteAds.StoreTimerValue(key, value);
	}

	static public void BeginAdsCounterConfigurator(GameObject root)
	{
		RemoteAds.BeginCounter(root);
	}

	static public void EndAdsCounterConfigurator()
	{
		RemoteAds.EndCounter();
	}

	static public void StoreAdsCounterConfiguratorValue(string key, string value)
	{
		RemoteAds.StoreCounterValue(key, value);
	}

	static public void BeginAdsRewards(GameObject root)
	{
		RemoteAds.BeginAdsRewards(root);
	}

	static public void EndAdsRewards()
	{
		RemoteAds.EndAdsRewards();
	}

	static public void BeginAdRewardConfigurator(RewardBase reward)
	{
		RemoteAds.BeginAdReward(reward);
	}

	static public void EndAdRewardConfigurator()
	{
		RemoteAds.EndAdReward();
	}

	static public void StoreAdRewardConfiguratorValue(string key, string value)
	{
		RemoteAds.StoreAdRewardValue(key, value);
	}

	// shop configuration serialization

	static public void BeginShopConfiguratorsSection()
	{
		// Opens the shop section. The product, price descriptor, purchase processor, offer rule
		// and offer generator calls forward to RemoteProducts.
		BeginElement(shopConfiguratorsRootName);
	}

	static public void EndShopConfiguratorsSection()
	{
		xmlToSave.FirstChild.AppendChild(elementsStack.Pop());
	}

	static public void BeginProductConfigurator(Product product)
	{
		RemoteProducts.BeginProduct(product);
	}

	static public void EndProductConfigurator()
	{
		RemoteProducts.EndProduct();
	}
	static public void StoreProductConfiguratorValue(string key, string value)
	{
		RemoteProducts.StoreProductValue(key, value);
	}

	static public void BeginPriceDescriptorConfigurator(PriceDescriptorBase descriptor)
	{
		// Price descriptors, purchase processors, offer rules and offer generators follow the same
		// Begin, Store and End pattern as products; this class keeps no state between those calls.
		RemoteProducts.BeginPriceDescriptor(descriptor);
	}

	static public void EndPriceDescriptorConfigurator()
	{
		RemoteProducts.EndPriceDescriptor();
	}
	static public void StorePriceDescriptorConfiguratorValue(string key, string value)
	{
		RemoteProducts.StorePriceDescriptorValue(key, value);
	}

	static public void BeginPurchaseProcessorConfigurator(ProductPurchaseProcessorBase processor)
	{
		RemoteProducts.BeginPurchaseProcessor(processor);
	}

	static public void EndPurchaseProcessorConfigurator()
	{
		RemoteProducts.EndPurchaseProcessor();
	}
	static public void StorePurchaseProcessorConfiguratorValue(string key, string value)
	{
		RemoteProducts.StorePurchaseProcessorValue(key, value);
	}

	static public void BeginOfferRulesConfigurator(OfferActivationRules rules)
	{
		RemoteProducts.BeginOfferRules(rules);
	}

	static public void EndOfferRulesConfigurator()
	{
		RemoteProducts.EndOfferRules();
	}
	static public void StoreOfferRulesConfiguratorValue(string key, string value)
	{
		RemoteProducts.StoreOfferRulesValue(key, value);
	}

	static public void BeginOfferGeneratorConfigurator(OfferContentsGenerator generator)
	{
		RemoteProducts.BeginOfferGenerator(generator);
	}

	static public void EndOfferGeneratorConfigurator()
	{
		RemoteProducts.EndOfferGenerator();
	}
	static public void StoreOfferGeneratorConfiguratorValue(string key, string value)
	{
		RemoteProducts.StoreOfferGeneratorValue(key, value);
	}

	//data loading

	//objects' configuration data
	public RemoteConfigurationCache RcCache
	{
		// Returns the cache only while the weak reference holds a live target. The as cast yields
		// null if the target is some other type.
		get{ return rcCacheRef != null && rcCacheRef.IsAlive ? (rcCacheRef.Target as RemoteConfigurationCache) : null; }
		// Every assignment wraps the value in a new weak reference. Assigning null gives a
		// reference that is never alive, so the getter returns null and caching is switched off.
		set{ rcCacheRef = new WeakReference(value); }
	}

	//clear
	public void Clear()
	{
		// Replaces all four holders with empty ones and discards every appended document. The
		// cache is not touched, so values already cached keep taking priority over newly loaded
		// data until ClearCache is called.
		objectsConfigurators = new RemoteConfigurators(objectsConfiguratorsRootName);
		campaignsConfigurators = new RemoteLevels(campaignsConfiguratorsRootName);
		shopConfigurators = new RemoteProducts(shopConfiguratorsRootName);
		adsConfigurators = new RemoteAds(adsConfiguratorsRootName);
	}

	public void LoadFromStreams(Stream[] dataStreams)
	{
		// A null array is ignored. The streams are read in order and are not closed here, so the
		// caller still owns them.
		if (dataStreams == null)
		{
			return;
		}

		for (int i = 0; i < dataStreams.Length; ++i)
		{
			// A malformed document throws out of DoLoadFromStream and stops the loop. Documents
			// loaded before it stay appended to the holders.
			DoLoadFromStream(dataStreams[i]);
		}
	}

	public void LoadFromArrays(List<byte[]> data)
	{
		if (data == null)
		{
			return;
		}

		for (int i = 0; i < data.Count; ++i)
		{
			// Each array is wrapped in a MemoryStream that is disposed once its document has been
			// parsed. A null entry makes the MemoryStream constructor throw ArgumentNullException.
			using (MemoryStream stream = new MemoryStream(data[i]))
			{
				DoLoadFromStream(stream);
			}
		}
	}

	private void DoLoadFromStream(Stream dataStream)
	{
		XmlDocument newDoc = new XmlDocument();
		// The whole stream is parsed before any holder sees it, so a parse error leaves all four
		// holders untouched for this document.
		newDoc.Load(dataStream);

		// Every document goes to all four holders in turn. What each one takes from it, and how it
		// combines with earlier documents, is up to that holder's Append.
		objectsConfigurators.Append(newDoc);
		campaignsConfigurators.Append(newDoc);
		shopConfigurators.Append(newDoc);
		adsConfigurators.Append(newDoc);
	}

	//cache operations

	void SetCacheValueForObject(int objectInstanceId, string parameterName, string value)
	{
		// The three setters do nothing when no cache is attached. The key is the instance ID plus
		// the parameter name, so the same name on different objects never collides, but the string
		// and typed getters for one object and name write under the same key.
		if (RcCache != null)
		{
			RcCache.AddEntry(objectInstanceId, parameterName, new RCCacheEntryString(value));
		}
	}

	void SetCacheValueForObject(int objectInstanceId, string parameterName, float value)
	{
		if (RcCache != null)
		{
			RcCache.AddEntry(objectInstanceId, parameterName, new RCCacheEntryFloat(value));
		}
	}

	void SetCacheValueForObject(int objectInstanceId, string parameterName, int value)
	{
		if (RcCache != null)
		{
			RcCache.AddEntry(objectInstanceId, parameterName, new RCCacheEntryInt(value));
		}
	}

	string GetStringCacheValueForObject(int objectInstanceId, string parameterName)
	{
		// Null means either that no cache is attached or that no entry exists; callers treat both
		// as a miss.
		string result = null;

		if (RcCache != null)
		{
			RCCacheEntryBase entry = RcCache.GetEntry(objectInstanceId, parameterName);
			if (entry != null)
			{
				result = entry.GetString();
			}
		}

		return result;
	}

	float? GetFloatCacheValueForObject(int objectInstanceId, string parameterName)
	{
		// The nullable return lets a cached 0 be told apart from a miss.
		float? result = null;

		if (RcCache != null)
		{
			RCCacheEntryBase entry = RcCache.GetEntry(objectInstanceId, parameterName);
			if (entry != null)
			{
				result = entry.GetFloat();
			}
		}
		
		return result;
	}

	int? GetIntCacheValueForObject(int objectInstanceId, string parameterName)
	{
		int? result = null;

		if (RcCache != null)
		{
			RCCacheEntryBase entry = RcCache.GetEntry(objectInstanceId, parameterName);
			if (entry != null)
			{
				result = entry.GetInt();
			}
		}
		
		return result;
	}

	public void ClearCache()
	{
		// Empties the attached cache, if there is one. This is needed after Clear and a reload,
		// because Clear keeps cached values.
		if (RcCache != null)
		{
			RcCache.Clear();
		}
	}

	//objects configurator

	public string GetObjectsConfigurationValue(ObjectConfiguratorBase configurator, string parameterName, string defaultValue, bool useCache = true)
	{
		// Lookup order is the cache, then the objects holder, then defaultValue. A holder value is
		// cached only when useCache is true; the typed overloads pass false so that the raw string
		// is not stored under the key where they store their typed entry.
		string result = null;

		if (useCache)
		{
			result = GetStringCacheValueForObject(configurator.GetInstanceID(), parameterName);
		}

		if (result == null)
		{
			if (objectsConfigurators != null)
			{
				result = objectsConfigurators.GetConfigurationValue(configurator, parameterName);
			}

			if (result != null && useCache)
			{
				SetCacheValueForObject(configurator.GetInstanceID(), parameterName, result);
			}
		}

		// Null from both sources yields the caller's default, which can itself be null. The
		// default is never cached, so data loaded later is still found.
		if (result == null)
		{
			result = defaultValue;
		}

		return result;
	}

	public float GetObjectsConfigurationValue(ObjectConfiguratorBase configurator, string parameterName, float defaultValue)
	{
		// The float lookup prefers a cached float and otherwise reads the raw string with caching
		// off. For example, holder text "1,250.5" parses to 1250.5 and is cached as a float entry,
		// and the next call returns 1250.5 from the cache without parsing.
		float result = defaultValue;

		float? cacheValue = GetFloatCacheValueForObject(configurator.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetObjectsConfigurationValue(configurator, parameterName, null, false);
			// float.TryParse here uses the invariant culture and returns false on null. A missing value
			// or one that fails to parse gives the default, and nothing is cached, so the lookup
			// repeats on every call.
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(configurator.GetInstanceID(), parameterName, result);
			}
			else
			{
				// TryParse has already set result to 0 on failure, so the default must be returned
				// explicitly here instead of falling through.
				return defaultValue;
			}
		}

		return result;
	}

	public int GetObjectsConfigurationValue(ObjectConfiguratorBase configurator, string parameterName, int defaultValue)
	{
		// The int lookup mirrors the float one, but this int.TryParse uses the current culture and
		// integer style only. "12" gives 12, while "12.0", "1,200" or "1e3" fail and return the
		// default uncached.
		int result = defaultValue;

		int? cacheValue = GetIntCacheValueForObject(configurator.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetObjectsConfigurationValue(configurator, parameterName, null, false);
			// The out parameter replaces the default held in result, so only the failure branch
			// restores it.
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(configurator.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}

		return result;
	}

	//campaign

	public string GetCampaignConfigurationValue(LevelSequenceDescriptor campaign, string parameterName, string defaultValue, bool useCache = true)
	{
		// Same cache, holder and default order as the object getters, served from the campaigns
		// holder and keyed by the campaign's instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(campaign.GetInstanceID(), parameterName);
		}

		if (result == null)
		{
			if (campaignsConfigurators != null)
			{
				result = campaignsConfigurators.GetCampaignConfigurationValue(campaign, parameterName);
			}

			if (result != null && useCache)
			{
				SetCacheValueForObject(campaign.GetInstanceID(), parameterName, result);
			}
		}

		if (result == null)
		{
			result = defaultValue;
		}

		return result;
	}

	public float GetCampaignConfigurationValue(LevelSequenceDescriptor campaign, string parameterName, float defaultValue)
	{
		// Float campaign values accept exponents and thousands separators; for example, "2e-1"
		// gives 0.2 and "1,000" gives 1000.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(campaign.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetCampaignConfigurationValue(campaign, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(campaign.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public int GetCampaignConfigurationValue(LevelSequenceDescriptor campaign, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(campaign.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			// This overload passes string.Empty instead of null as the fallback. int.TryParse
			// rejects an empty string just as it rejects null, so a missing value still returns
			// defaultValue.
			string value = GetCampaignConfigurationValue(campaign, parameterName, string.Empty, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(campaign.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//level

	public string GetLevelConfigurationValue(LevelDescriptor level, string parameterName, string defaultValue, bool useCache = true)
	{
		// Level values also come from the campaigns holder, but they are keyed by the level's own
		// instance ID. A level and its campaign can therefore cache the same parameter name
		// independently.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(level.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (campaignsConfigurators != null)
			{
				result = campaignsConfigurators.GetLevelConfigurationValue(level, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(level.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	public float GetLevelConfigurationValue(LevelDescriptor level, string parameterName, float defaultValue)
	{
		// A cached float for this level is returned as is, even if the campaigns holder has been
		// reloaded since, until ClearCache runs.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(level.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetLevelConfigurationValue(level, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(level.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetLevelConfigurationValue(LevelDescriptor level, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(level.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetLevelConfigurationValue(level, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(level.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//level match

	public string GetMatchConfigurationValue(LevelMatch match, string parameterName, string defaultValue, bool useCache = true)
	{
		// Match values come from the campaigns holder as well, keyed by the LevelMatch instance
		// ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(match.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (campaignsConfigurators != null)
			{
				result = campaignsConfigurators.GetMatchConfigurationValue(match, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(match.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetMatchConfigurationValue(LevelMatch match, string parameterName, float defaultValue)
	{
		// The failure path returns the default without caching it, so a value added by a later
		// load is picked up on the next call.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(match.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchConfigurationValue(match, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(match.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetMatchConfigurationValue(LevelMatch match, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(match.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchConfigurationValue(match, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(match.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//match conditions

	public string GetMatchConditionConfigurationValue(GCBase condition, string parameterName, string defaultValue, bool useCache = true)
	{
		// Condition values come from the campaigns holder, keyed by the GCBase instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(condition.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (campaignsConfigurators != null)
			{
				result = campaignsConfigurators.GetMatchConditionConfigurationValue(condition, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(condition.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetMatchConditionConfigurationValue(GCBase condition, string parameterName, float defaultValue)
	{
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(condition.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchConditionConfigurationValue(condition, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(condition.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetMatchConditionConfigurationValue(GCBase condition, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(condition.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchConditionConfigurationValue(condition, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(condition.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//match rewards

	public string GetMatchRewardConfigurationValue(RewardBase reward, string parameterName, string defaultValue, bool useCache = true)
	{
		// Match rewards are looked up in the campaigns holder, while ad rewards use
		// GetAdRewardConfigurationValue. Both cache under the same RewardBase instance ID, so a
		// reward read through both paths with the same parameter name shares one cache key.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(reward.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (campaignsConfigurators != null)
			{
				result = campaignsConfigurators.GetMatchRewardConfigurationValue(reward, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(reward.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetMatchRewardConfigurationValue(RewardBase reward, string parameterName, float defaultValue)
	{
		// Reward amounts stored as "2.5" come back as 2.5 here, but the int overload would return
		// its default for the same text.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(reward.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchRewardConfigurationValue(reward, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(reward.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetMatchRewardConfigurationValue(RewardBase reward, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(reward.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetMatchRewardConfigurationValue(reward, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(reward.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//price descriptor

	public string GetPriceDescriptorConfigurationValue(PriceDescriptorBase descriptor, string parameterName, string defaultValue, bool useCache = true)
	{
		// Price descriptor values come from the shop holder. The float and int overloads for
		// descriptors appear further down, after the product getters.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(descriptor.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetPriceDescriptorConfigurationValue(descriptor, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(descriptor.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	//product

	public string GetProductConfigurationValue(Product product, string parameterName, string defaultValue, bool useCache = true)
	{
		// Product values come from the shop holder, keyed by the product's instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(product.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetProductConfigurationValue(product, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(product.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	public float GetProductConfigurationValue(Product product, string parameterName, float defaultValue)
	{
		// A price text such as "4.99" gives 4.99 here, but the int overload below returns its
		// default for that text because the decimal point fails integer parsing.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(product.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetProductConfigurationValue(product, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(product.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetProductConfigurationValue(Product product, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(product.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetProductConfigurationValue(product, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(product.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public float GetPriceDescriptorConfigurationValue(PriceDescriptorBase descriptor, string parameterName, float defaultValue)
	{
		// Same float path as the other kinds: cache first, then the shop holder with caching off,
		// then a parse that caches only on success.
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(descriptor.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetPriceDescriptorConfigurationValue(descriptor, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(descriptor.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public int GetPriceDescriptorConfigurationValue(PriceDescriptorBase descriptor, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(descriptor.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetPriceDescriptorConfigurationValue(descriptor, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(descriptor.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}

		return result;
	}

	//purchase processor
	public string GetPurchaseProcessorConfigurationValue(ProductPurchaseProcessorBase processor, string parameterName, string defaultValue, bool useCache = true)
	{
		// Purchase processor values come from the shop holder, keyed by the processor's instance
		// ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(processor.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetPurchaseProcessorConfigurationValue(processor, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(processor.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetPurchaseProcessorConfigurationValue(ProductPurchaseProcessorBase processor, string parameterName, float defaultValue)
	{
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(processor.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetPurchaseProcessorConfigurationValue(processor, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(processor.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public int GetPurchaseProcessorConfigurationValue(ProductPurchaseProcessorBase processor, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(processor.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetPurchaseProcessorConfigurationValue(processor, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(processor.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}

		return result;
	}

	//offer rules
	public string GetOfferRulesConfigurationValue(OfferActivationRules rules, string parameterName, string defaultValue, bool useCache = true)
	{
		// Offer activation rule values come from the shop holder, keyed by the rules object's
		// instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(rules.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetOfferRulesConfigurationValue(rules, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(rules.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetOfferRulesConfigurationValue(OfferActivationRules rules, string parameterName, float defaultValue)
	{
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(rules.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetOfferRulesConfigurationValue(rules, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(rules.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetOfferRulesConfigurationValue(OfferActivationRules rules, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(rules.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetOfferRulesConfigurationValue(rules, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(rules.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	//offer contents generator

	public string GetOfferGeneratorConfigurationValue(OfferContentsGenerator generator, string parameterName, string defaultValue, bool useCache = true)
	{
		// Offer generator values come from the shop holder, keyed by the generator's instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(generator.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetOfferGeneratorConfigurationValue(generator, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(generator.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public float GetOfferGeneratorConfigurationValue(OfferContentsGenerator generator, string parameterName, float defaultValue)
	{
		float result = defaultValue;
		
		float? cacheValue = GetFloatCacheValueForObject(generator.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetOfferGeneratorConfigurationValue(generator, parameterName, null, false);
			if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				SetCacheValueForObject(generator.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public int GetOfferGeneratorConfigurationValue(OfferContentsGenerator generator, string parameterName, int defaultValue)
	{
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(generator.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetOfferGeneratorConfigurationValue(generator, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(generator.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public string GetShopParameterValue(string parameterName, string defaultValue, bool useCache = true)
	{
		// Shop-wide parameters have no owning object, so the cache key uses the ProductsManager
		// singleton's instance ID. With caching on, ProductsManager.Instance is read on every call
		// and must be available.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(ProductsManager.Instance.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (shopConfigurators != null)
			{
				result = shopConfigurators.GetShopParameterConfugurationValue(parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(ProductsManager.Instance.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
	
	public int GetShopParameterValue(string parameterName, int defaultValue)
	{
		// Shop parameters have only string and int overloads; an int failure returns the default
		// without caching it.
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(ProductsManager.Instance.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetShopParameterValue(parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(ProductsManager.Instance.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public string GetAdsConfigurationValue(string parameterName, string defaultValue, bool useCache = true)
	{
		// Global ads values use the AdShowingTimersController singleton both as the cache key and
		// as the object passed to the ads holder. The singleton is read even with caching off
		// whenever the holder is consulted.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(AdShowingTimersController.Instance.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (adsConfigurators != null)
			{
				result = adsConfigurators.GetGlobalAdsConfigurationValue(AdShowingTimersController.Instance, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(AdShowingTimersController.Instance.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	public int GetAdsTimerValue(AdTimer timer, string parameterName, int defaultValue)
	{
		// Timer values exist only in int and string form. The int form defers to the string
		// overload below with caching off, then caches the parsed int.
		int result = defaultValue;

		int? cacheValue = GetIntCacheValueForObject(timer.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetAdsTimerValue(timer, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(timer.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}

		return result;
	}

	public string GetAdsTimerValue(AdTimer timer, string parameterName, string defaultValue, bool useCache = true)
	{
		// Timer values come from the ads holder, keyed by the AdTimer instance ID.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(timer.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (adsConfigurators != null)
			{
				result = adsConfigurators.GetAdsTimerConfigurationValue(timer, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(timer.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	public int GetAdRewardConfigurationValue(RewardBase reward, string parameterName, int defaultValue)
	{
		// Ad reward amounts are parsed as integers only, so text such as "10" gives 10 and "10.5"
		// gives the default.
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(reward.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetAdRewardConfigurationValue(reward, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(reward.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}

	public string GetAdRewardConfigurationValue(RewardBase reward, string parameterName, string defaultValue, bool useCache = true)
	{
		// Ad reward values come from the ads holder, not the campaigns holder used for match
		// rewards.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(reward.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (adsConfigurators != null)
			{
				result = adsConfigurators.GetAdRewardConfigurationValue(reward, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(reward.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}

	public int GetAdsCounterValue(AdCounter counter, string parameterName, int defaultValue)
	{
		// Counter values are int only on the parsed side; a failed parse leaves nothing in the
		// cache.
		int result = defaultValue;
		
		int? cacheValue = GetIntCacheValueForObject(counter.GetInstanceID(), parameterName);
		if (cacheValue.HasValue)
		{
			result = cacheValue.Value;
		}
		else
		{
			string value = GetAdsCounterValue(counter, parameterName, null, false);
			if (int.TryParse(value, out result))
			{
				SetCacheValueForObject(counter.GetInstanceID(), parameterName, result);
			}
			else
			{
				return defaultValue;
			}
		}
		
		return result;
	}
	
	public string GetAdsCounterValue(AdCounter counter, string parameterName, string defaultValue, bool useCache = true)
	{
		// Counter values come from the ads holder, keyed by the AdCounter instance ID, in the same
		// cache, holder and default order as the other string getters.
		string result = null;
		
		if (useCache)
		{
			result = GetStringCacheValueForObject(counter.GetInstanceID(), parameterName);
		}
		
		if (result == null)
		{
			if (adsConfigurators != null)
			{
				result = adsConfigurators.GetAdsCounterConfigurationValue(counter, parameterName);
			}
			
			if (result != null && useCache)
			{
				SetCacheValueForObject(counter.GetInstanceID(), parameterName, result);
			}
		}
		
		if (result == null)
		{
			result = defaultValue;
		}
		
		return result;
	}
}
