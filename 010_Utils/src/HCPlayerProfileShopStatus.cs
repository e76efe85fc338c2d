/*
 * Stores a string-to-string map under a ShopStatus element, in the same format for network and
 * local saves. It logs each step, and every key and value read or written, to the Unity console.
 * Each override runs the base step before Load or Store. Load rebuilds the map from the Key/Value
 * attributes of Entry elements beneath the first ShopStatus element, and Store appends a new one.
 * Typed setters and getters convert ints, floats and bools through their string form, with the
 * getters falling back to the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Network.Data.Battle;
using UnityEngine;

public class HCPlayerProfileShopStatus : HCPlayerProfileBase
{
    /// <summary>
    /// Key to text value. It is swapped for a freshly read map after a clean load and emptied by
    /// Reset.
    /// </summary>
    private Dictionary<string, string> properties;

    public HCPlayerProfileShopStatus (HCPlayerProfile pp) : base()
    {
        properties = new Dictionary<string, string>();
    }

    #region Save/Load

    private static readonly string xmlRootName = "ShopStatus";
    private static readonly string xmlEntryName = "Entry";
    private static readonly string xmlKeyAttributeName = "Key";
    private static readonly string xmlValueAttributeName = "Value";

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        Debug.Log ("HCPLayerProfileShopStatus load net");
        base.LoadNet(doc, root, baseVersion, saveVersion);
        
        Load(doc, root);
    }
    
    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        Debug.Log ("HCPLayerProfileShopStatus store net");
        base.StoreNet(doc, root, version);
        
        Store(doc, root);
    }
    
    public override void LoadLocal(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        Debug.Log ("HCPLayerProfileShopStatus local");
        base.LoadLocal(doc, root, baseVersion, saveVersion);
        
        Load(doc, root);
    }
    
    public override void StoreLocal(XmlDocument doc, XmlElement root, int version)
    {
        Debug.Log ("HCPLayerProfileShopStatus store local");
        base.StoreLocal(doc, root, version);
        
        Store(doc, root);
    }
    
    public override void Reset()
    {
        Debug.Log ("HCPLayerProfileShopStatus reset");
        base.Reset();
        
        Clear();
    }

    private void Load(XmlDocument doc, XmlElement root)
    {
        // The map is emptied before reading, so a load that throws ends with no properties at all.
        Clear();
        
        Debug.Log ("HCPLayerProfileShopStatus load");

        try
        {
            // Reading into a temporary map keeps the field untouched until every Entry has been
            // added.
            Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
            XmlNodeList xmlNodeList;
            
            // Takes the first ShopStatus found at any depth below root; Entry elements are
            // likewise collected from any depth below it.
            xmlNodeList = root.GetElementsByTagName(xmlRootName);
            if (xmlNodeList.Count > 0)
            {
                XmlElement xmlRoot = xmlNodeList[0] as XmlElement;
                xmlNodeList = xmlRoot.GetElementsByTagName(xmlEntryName);
                foreach (XmlElement xmlNode in xmlNodeList)
                {
                    var key = xmlNode.GetAttribute(xmlKeyAttributeName);
                    // Absent attributes read as empty strings, not null.
                    var value = xmlNode.GetAttribute(xmlValueAttributeName);

                    Debug.Log ("HCPLayerProfileShopStatus key "+key+" value "+value);
                    // A second Entry with the same Key throws here, and the catch leaves the map
                    // empty.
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
        Debug.Log ("HCPLayerProfileShopStatus store");
        // A new ShopStatus element is appended on every call, even if root already holds one.
        XmlElement xmlRoot = doc.CreateElement(xmlRootName);

        foreach (var pair in properties)
        {
            string key = pair.Key;
            string value = pair.Value;

            XmlElement xmlPair = doc.CreateElement(xmlEntryName);
            xmlPair.SetAttribute(xmlKeyAttributeName, key);
            xmlPair.SetAttribute(xmlValueAttributeName, value);

            xmlRoot.AppendChild(xmlPair);
            Debug.Log ("HCPLayerProfileShopStatus key "+key+" value "+value);
        }

        root.AppendChild(xmlRoot);
    }

    private void Clear()
    {
        Debug.Log ("HCPLayerProfileShopStatus clear");
        properties.Clear();
    }

    #endregion

    #region Properties

    public void SetProperty(string key, string value)
    {
        // Updates an existing key or adds a new one, so each key holds a single value.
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
        // Ints are saved with ToString and read back by Int32.Parse in the int getter.
        SetProperty(key, value.ToString());
    }

    public void SetProperty(string key, float value)
    {
        SetProperty(key, value.ToString());
    }

    public void SetProperty(string key, bool value)
    {
        Debug.Log ("HCPLayerProfileShopStatus setProperty key"+key+" value "+value.ToString());
        // true is stored as "1" and false as "0".
        SetProperty(key, (value ? 1 : 0).ToString());
    }

    public string GetProperty(string key)
    {
        string value = null;
        // An absent key yields null here.
        properties.TryGetValue(key, out value);
        
        return value;
    }
    
    public string GetProperty(string key, string defaultValue)
    {
        string value = GetProperty(key);
        // A stored empty string is not null, so it is returned instead of the default.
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
            // A missing key (null), non-numeric text or an out-of-range number all throw, and the
            // default is kept; "42" returns 42.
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
            // Same fallback as the int getter: "1.5" parses, and anything unparsable returns the
            // default.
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
            // Only exactly 1 means true; "0" or "5" give false, while text that is not an integer
            // gives the default.
            value = temp == 1;
        } catch (Exception)
        {
            // Nothing to do;
        }

        return value;
    }

    #endregion
}
