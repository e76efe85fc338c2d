/*
 * A Dictionary that Unity can serialize by mirroring its pairs into two parallel lists.
 * OnBeforeSerialize rewrites the lists from the dictionary, and OnAfterDeserialize clears the
 * dictionary and rebuilds it, pairing entries by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey,TValue> : Dictionary<TKey,TValue>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys = new List<TKey>();
	
	[SerializeField]
	private List<TValue> values = new List<TValue>();
	
	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();
		foreach(KeyValuePair<TKey, TValue> pair in this)
		{
			keys.Add(pair.Key);
			values.Add(pair.Value);
		}
	}
	
	public void OnAfterDeserialize()
	{
		this.Clear();
		
		// Lists of different lengths throw here, and a repeated key makes Add throw.
		if(keys.Count != values.Count)
			throw new System.Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
		
		for(int i = 0; i < keys.Count; i++)
			this.Add(keys[i], values[i]);
	}
}

/// <summary>
/// Dictionary for pair of price & count
/// </summary>
[Serializable]
public class DictionaryOfMoneyAndInt : SerializableDictionary<Money.InternalType, int>
{}
