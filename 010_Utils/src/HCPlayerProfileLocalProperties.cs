/*
 * Holds a flat string-to-string property map for the profile. It is saved only in the local XML
 * store, as Entry elements with Key and Value attributes under one LocalProperties element; the
 * net load and store paths just defer to the base. Typed SetProperty overloads turn ints, floats
 * and bools into strings. The matching GetProperty overloads parse them back and return the
 * caller's default when the key is missing or unparseable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class HCPlayerProfileLocalProperties : HCPlayerProfileBase
{
	private static readonly string xmlRootName = "LocalProperties";
	private static readonly string xmlEntryName = "Entry";
	private static readonly string xmlKeyAttributeName = "Key";
	private static readonly string xmlValueAttributeName = "Value";
	private Dictionary<string, string> properties = null;

	public HCPlayerProfileLocalProperties(HCPlayerProfile pp) {
		properties = new Dictionary<string, string>();
	}

	public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
	{
		base.LoadNet(doc, root, baseVersion, saveVersion);
	}
	
	public override void StoreNet(XmlDocument doc, XmlElement root, int version)
	{
		base.StoreNet(doc, root, version);
	}

	public override void LoadLocal(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
	{
		base.LoadLocal(doc, root, baseVersion, saveVersion);
		Load(doc, root);
	}

	public override void StoreLocal(XmlDocument doc, XmlElement root, int version)
	{
		base.StoreLocal(doc, root, version);
		Store(doc, root);
	}

	public override void Reset()
	{
		base.Reset();
		Clear();
	}
	
	protected void Load(XmlDocument doc, XmlElement root)
	{	
        DebugExtension.Log("HCPlayerProfileLocalProperties.Reset: reset this component is not a good idea.");
		
		try
		{
			// Entries go into a separate map that replaces properties only after every entry is
			// read; a duplicate Key makes Add throw, and the catch then leaves the previous map in
			// place.
			Dictionary<string, string> cache = new Dictionary<string, string>();
            // GetElementsByTagName searches all descendants, and only the first LocalProperties
            // element found is read.
            XmlNodeList list = root.GetElementsByTagName(xmlRootName);
			if(list.Count > 0)
			{
				XmlElement newRoot = list[0] as XmlElement;
				
				list = newRoot.GetElementsByTagName(xmlEntryName);
				foreach(XmlElement entryNode in list)
				{
					string key = entryNode.GetAttribute(xmlKeyAttributeName);
					string value = entryNode.GetAttribute(xmlValueAttributeName);
					cache.Add(key, value); 
				}
			}
			
			properties = cache;
		}
		catch(Exception)
		{
			DebugExtension.LogError("Something went wrong while loading local properties");
		}
	}

	protected void Store(XmlDocument doc, XmlElement root)
	{
		XmlElement rootEl = doc.CreateElement(xmlRootName);

		foreach (string key in properties.Keys)
		{
			string value = properties[key];

			XmlElement newEl = doc.CreateElement(xmlEntryName);
			newEl.SetAttribute(xmlKeyAttributeName, key);
			newEl.SetAttribute(xmlValueAttributeName, value);
			rootEl.AppendChild(newEl);
		}
		
		// Each call appends a new LocalProperties element to root.
		root.AppendChild(rootEl);
	}
	
	void Clear()
	{
		properties.Clear();
	}

	public void RemoveProperty(string key)
	{
		if(properties.ContainsKey(key))
			properties.Remove(key);
	}

	// Set property
	public void SetProperty(string key, string value)
	{
		if (properties.ContainsKey(key))
			properties[key] = value;
		else
			properties.Add(key, value);
	}
	
	public void SetProperty(string key, int value)
	{
		SetProperty(key, value.ToString());
	}
	
	public void SetProperty(string key, float value)
	{
		// Written in the current culture's number format, the same format float.Parse uses when
		// reading back.
		SetProperty(key, value.ToString());
	}
	
	public void SetProperty(string key, bool value)
	{
		// Bools are stored as "1" or "0".
		SetProperty(key, (value ? 1 : 0).ToString());
	}

	// Get Property
	public string GetProperty(string key)
	{
		string value = null;
		properties.TryGetValue(key, out value);
		return value;
	}

	public string GetProperty(string key, string defaultValue)
	{
		string value = GetProperty(key);
		
		if (value == null)
			value = defaultValue;
		
		return value;
	}

	public int GetProperty(string key, int defaultValue)
	{
		int value = defaultValue;
		try
		{
			// A missing key gives null, which Int32.Parse rejects, so the default is returned just
			// as for text that is not an integer.
			value = Int32.Parse(GetProperty(key));
		}
		catch(Exception)
		{
		}

		return value;
	}

	public float GetProperty(string key, float defaultValue)
	{
		float value = defaultValue;
		try
		{
			value = float.Parse(GetProperty(key));
		}
		catch(Exception)
		{
		}
		
		return value;
	}

	public bool GetProperty(string key, bool defaultValue)
	{
		bool value = defaultValue;
		try
		{
			// Only a stored 1 reads as true: "2" gives false, while "yes" or a missing key gives
			// the default.
			int intValue = Int32.Parse(GetProperty(key));
			value = (intValue == 1);
		}
		catch(Exception)
		{
		}
		
		return value;
	}
}
