/*
 * Keeps a string-to-string map of named values and writes it into a save XML, in the same format
 * for network and local saves. Each load or store override runs the base step first. Load then
 * reads Key/Value pairs from Entry elements under the first RateStatus element, and Store appends
 * a fresh RateStatus element with one Entry per pair. Typed setters turn ints, floats and bools
 * into strings. Typed getters parse them back and fall back to a caller default whenever the value
 * is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Network.Data.Battle;
using UnityEngine;

public class HCPlayerProfileRateStatus : HCPlayerProfileBase
{
    /// <summary>
    /// Map of property key to its text value. A successful Load replaces it wholesale, and Reset
    /// clears it.
    /// </summary>
    private Dictionary<string, string> properties;

    public HCPlayerProfileRateStatus (HCPlayerProfile pp) : base()
    {
        properties = new Dictionary<string, string>();
    }

    #region Save/Load

    private static readonly string xmlRootName = "RateStatus";
    private static readonly string xmlEntryName = "Entry";
    private static readonly string xmlKeyAttributeName = "Key";
    private static readonly string xmlValueAttributeName = "Value";

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadNet(doc, root, baseVersion, saveVersion);
        
        Load(doc, root);
    }
    
    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        base.StoreNet(doc, root, version);
        
        Store(doc, root);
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

    private void Load(XmlDocument doc, XmlElement root)
    {
        // Clearing first means a failed parse below leaves the map empty rather than holding the
        // values from before the load.
        Clear();

        try
        {
            // Entries go into a separate map so the field is only swapped once every entry has
            // been read.
            Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
            XmlNodeList xmlNodeList;
            
            // GetElementsByTagName searches all descendants, so the first RateStatus element
            // anywhere under root is used and any later ones are ignored.
            xmlNodeList = root.GetElementsByTagName(xmlRootName);
            if (xmlNodeList.Count > 0)
            {
                XmlElement xmlRoot = xmlNodeList[0] as XmlElement;
                xmlNodeList = xmlRoot.GetElementsByTagName(xmlEntryName);
                foreach (XmlElement xmlNode in xmlNodeList)
                {
                    // A missing attribute comes back as an empty string, so an Entry without a Key
                    // is stored under the empty key.
                    var key = xmlNode.GetAttribute(xmlKeyAttributeName);
                    var value = xmlNode.GetAttribute(xmlValueAttributeName);

                    // Add throws on a repeated Key, and the catch below then leaves the map empty.
                    tempDictionary.Add(key, value);
                }
            }
            
            properties = tempDictionary;
        }
        catch (Exception)
        {
            // Nothing to load
            DebugExtension.LogError("Something went wrong while loading shop status");
        }
        
    }

    private void Store(XmlDocument doc, XmlElement root)
    {
        // Each call appends a new RateStatus element, so storing twice into one root leaves two,
        // and Load only reads the first.
        XmlElement xmlRoot = doc.CreateElement(xmlRootName);

        foreach (var pair in properties)
        {
            XmlElement xmlPair = doc.CreateElement(xmlEntryName);
            xmlPair.SetAttribute(xmlKeyAttributeName, pair.Key);
            xmlPair.SetAttribute(xmlValueAttributeName, pair.Value);

            xmlRoot.AppendChild(xmlPair);
        }

        root.AppendChild(xmlRoot);
    }

    private void Clear()
    {
        properties.Clear();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Inserts or overwrites, so setting the same key twice keeps only the latest value.
    /// </summary>
    public void SetProperty(string key, string value)
    {
        if (properties.ContainsKey(key))
        {
            properties[key] = value;
        } else
        {
            properties.Add(key, value);
        }
    }

    public void SetProperty(string key, int value)
    {
        SetProperty(key, value.ToString());
    }

    public void SetProperty(string key, float value)
    {
        SetProperty(key, value.ToString());
    }

    public void SetProperty(string key, bool value)
    {
        // Bools are stored as "1" or "0", which the bool getter reads back.
        SetProperty(key, (value ? 1 : 0).ToString());
    }

    public string GetProperty(string key)
    {
        string value = null;
        // TryGetValue leaves value null when the key is absent, so null here means the key was
        // never set.
        properties.TryGetValue(key, out value);
        
        return value;
    }
    
    public string GetProperty(string key, string defaultValue)
    {
        string value = GetProperty(key);
        // Only null triggers the default; a stored empty string is returned as is.
        if (value == null)
        {
            value = defaultValue;
        }
        
        return value;
    }

    public int GetProperty(string key, int defaultValue)
    {
        int value = defaultValue;

        try 
        {
            // A missing key passes null to Int32.Parse, which throws, as do text like "abc" and a
            // number outside the int range; in each case the default is returned.
            value = Int32.Parse(GetProperty(key));
        } catch (Exception)
        {
            // Nothing to do;
        }
        
        return value;
    }

    public float GetProperty(string key, float defaultValue)
    {
        float value = defaultValue;
        
        try 
        {
            value = float.Parse(GetProperty(key));
        } catch (Exception)
        {
            // Nothing to do;
        }
        
        return value;
    }

    public bool GetProperty(string key, bool defaultValue)
    {
        bool value = defaultValue;
        
        try 
        {
            int temp = Int32.Parse(GetProperty(key));
            // Any integer other than 1 reads as false, so a stored "2" gives false rather than the
            // default, while "yes" gives the default.
            value = temp == 1;
        } catch (Exception)
        {
            // Nothing to do;
        }

        return value;
    }

    #endregion
}
