/*
 * Keeps advertising state for the profile: a ready flag per timer ID, a tick count per counter ID
 * and one global ads-enabled flag. LoadNet resets and then reads timer, counter and option nodes,
 * and StoreNet writes the same three kinds, so a stored state reloads unchanged. The getters
 * register unknown IDs with a default, timers as ready and counters at zero, so a later StoreNet
 * also saves them.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class HCPlayerProfileAds : HCPlayerProfileBase
{
    Dictionary<string, bool> timersStatus;
    Dictionary<string, int> counters;
    bool adsEnabled = false;

    public HCPlayerProfileAds(HCPlayerProfile pp)
        : base()
    {
        timersStatus = new Dictionary<string, bool>();
        counters = new Dictionary<string, int>();
        adsEnabled = false;
    }

    public bool isAdsEnabled()
    {
        return adsEnabled;
    }

    public void SetAdsEnabled(bool value)
    {
        adsEnabled = value;
    }

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        // Reset comes first so that loading replaces the state instead of merging into it; with no
        // parser the state stays empty and ads stay disabled.
        Reset();
        if (parser != null)
        {
            parser.EnumirateNodes("timer", TimersReader);
            parser.EnumirateNodes("counter", CountersReader);
            parser.EnumirateNodes("option", OptionsReader);
        }
    }

    /// <summary>
    /// Only the ads_enabled key is read and other keys are ignored; a missing or unreadable value
    /// leaves adsEnabled as it was.
    /// </summary>
    private void OptionsReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string key = string.Empty;
        if (sender.GetValue(xml_node, "key", ref key))
        {
            if (key == "ads_enabled")
            {
                bool value = false;
                if (sender.GetValue(xml_node, "value", ref value))
                {
                    adsEnabled = value;
                }
            }
        }
    }

    /// <summary>
    /// A timer node with an ID but no readable ready value is stored as not ready, while
    /// GetTimerStatus registers unknown IDs as ready. A repeated ID is overwritten by a later node
    /// that has a ready value.
    /// </summary>
    private void TimersReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string id = string.Empty;
        if (sender.GetValue(xml_node, "ID", ref id))
        {
            if (!timersStatus.ContainsKey(id))
            {
                timersStatus.Add(id, false);
            }
            bool status = false;
            if (sender.GetValue(xml_node, "ready", ref status))
            {
                timersStatus[id] = status;
            }
        }
    }

    /// <summary>
    /// Follows the same pattern as TimersReader: an ID without readable ticks is stored with 0.
    /// </summary>
    private void CountersReader(HCXMLParser sender, object xml_node, object user_data)
    {
        string id = string.Empty;
        if (sender.GetValue(xml_node, "ID", ref id))
        {
            if (!counters.ContainsKey(id))
            {
                counters.Add(id, 0);
            }
            int status = 0;
            if (sender.GetValue(xml_node, "ticks", ref status))
            {
                counters[id] = status;
            }
        }
    }

    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
        if (parser != null)
        {
            foreach (string key in timersStatus.Keys)
            {
                object node = parser.CreateNode("timer");
                if (node != null)
                {
                    parser.SetValue(node, "ID", key);
                    parser.SetValue(node, "ready", timersStatus[key].ToString());
                }
            }

            foreach (string key in counters.Keys)
            {
                object node = parser.CreateNode("counter");
                if (node != null)
                {
                    parser.SetValue(node, "ID", key);
                    parser.SetValue(node, "ticks", counters[key].ToString());
                }
            }

            // Exactly one option node is written, and it carries the ads flag as True or False.
            object node1 = parser.CreateNode("option");
            if (node1 != null)
            {
                parser.SetValue(node1, "key", "ads_enabled");
                parser.SetValue(node1, "value", adsEnabled.ToString());
            }
        }
    }

    public override void Reset()
    {
        timersStatus.Clear();
        counters.Clear();
        adsEnabled = false;
    }

    /// <summary>
    /// An ID seen for the first time is added as ready and reported as true.
    /// </summary>
    public bool GetTimerStatus(string id)
    {
        if (timersStatus.ContainsKey(id)) return timersStatus[id];
        timersStatus.Add(id, true);
        return true;
    }

    public void SetTimerStatus(string id, bool status)
    {
        if (!timersStatus.ContainsKey(id))
        {
            timersStatus.Add(id, status);
        }
        else
        {
            timersStatus[id] = status;
        }
    }

    /// <summary>
    /// Adds the ID or overwrites it, so the given ticks always become the stored value.
    /// </summary>
    public void SetCounterTicks(string id, int ticks)
    {
        if (!counters.ContainsKey(id))
        {
            counters.Add(id, ticks);
        }
        else
        {
            counters[id] = ticks;
        }
    }

    /// <summary>
    /// An unknown ID is added with 0 ticks.
    /// </summary>
    public int GetCounterTicks(string id)
    {
        if (counters.ContainsKey(id)) return counters[id];
        counters.Add(id, 0);
        return 0;
    }

}
