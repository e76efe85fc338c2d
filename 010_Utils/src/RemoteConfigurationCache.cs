/*
 * Stores RCCacheEntryBase entries in two levels, first by an integer object key and then by a
 * parameter name, next to a RemoteConfigurationManager on the same game object. Adding under an
 * existing pair replaces the old entry, and looking up an unknown pair returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(RemoteConfigurationManager))]
public class RemoteConfigurationCache : MonoBehaviour
{
    private Dictionary<int, Dictionary<string, RCCacheEntryBase>> cache;
    /// <summary>
    /// The dictionary is created here, so Clear, AddEntry and GetEntry all depend on Awake having
    /// run.
    /// </summary>
    private void Awake()
    {
        this.cache = new Dictionary<int, Dictionary<string, RCCacheEntryBase>>();
    }

	public void Clear()
	{
		// Drops the entries of every object at once.
		this.cache.Clear();
	}

	public void AddEntry(int objectKey, string parameterKey, RCCacheEntryBase entry)
    {
        Dictionary<string, RCCacheEntryBase> cachedEntries;
        // The inner dictionary is created the first time an object key is used.
        if (!this.cache.TryGetValue(objectKey, out cachedEntries))
        {
            cachedEntries = new Dictionary<string, RCCacheEntryBase>();
            this.cache.Add(objectKey, cachedEntries);
        }

        if (!cachedEntries.ContainsKey(parameterKey))
        {
            cachedEntries.Add(parameterKey, entry);
        }
        else
        {
            cachedEntries[parameterKey] = entry;
        }
    }

    public RCCacheEntryBase GetEntry(int objectKey, string parameterKey)
    {
        RCCacheEntryBase entry = null;

        Dictionary<string, RCCacheEntryBase> cachedEntries;
        if (this.cache.TryGetValue(objectKey, out cachedEntries))
        {
            cachedEntries.TryGetValue(parameterKey, out entry);
        }

        return entry;
    }
}
