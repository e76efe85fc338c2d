/*
 * Holds two integer scores and saves them as the Kills and Wins attributes of a Scores element
 * inside a PlayerStatistics element, the same way for network and local saves. Load runs after the
 * base load step. It either fills both scores or, on any parse failure, leaves both at zero. Reset
 * also zeroes them.
 */
using System;
using System.Xml;
using Network.Data.Battle;
using UnityEngine;

public class HCPlayerProfileStatistics : HCPlayerProfileBase
{
    public HCPlayerProfileStatistics (HCPlayerProfile pp) : base()
    {
        // Do nothing
    }

    #region Save/Load

    private static readonly string xmlRootName = "PlayerStatistics";
    private static readonly string xmlScoresNodeName = "Scores";
    private static readonly string xmlScoresKillsAttributeName = "Kills";
    private static readonly string xmlScoresWinsAttributeName = "Wins";

    /// <summary>
    /// Public setters let other code change the scores directly; the new values reach the save on
    /// the next Store.
    /// </summary>
    public int ScoresForKills { get; set; }
    public int ScoresForWins { get; set; }

    public override void LoadNet(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadNet(doc, root, baseVersion, saveVersion);

        Load (doc, root);
    }
    
    public override void StoreNet(XmlDocument doc, XmlElement root, int version)
    {
        base.StoreNet(doc, root, version);
        
        Store (doc, root);
    }
    
    public override void LoadLocal(XmlDocument doc, XmlElement root, int baseVersion, int saveVersion)
    {
        base.LoadLocal(doc, root, baseVersion, saveVersion);

        Load (doc, root);
    }
    
    public override void StoreLocal(XmlDocument doc, XmlElement root, int version)
    {
        base.StoreLocal(doc, root, version);
        
        Store (doc, root);
    }
    
    public override void Reset()
    {
        base.Reset();
        
        Clear();
    }

    private void Load(XmlDocument doc, XmlElement root)
    {
        // Starting from zero means a save without a PlayerStatistics or Scores element loads as 0
        // kills and 0 wins.
        Clear();
        
        try
        {
            XmlNodeList xmlNodeList;
            
            xmlNodeList = root.GetElementsByTagName(xmlRootName);
            if (xmlNodeList.Count > 0)
            {
                // Only the first PlayerStatistics under root, and the first Scores under it, are
                // read, at any depth.
                XmlElement xmlRoot = xmlNodeList[0] as XmlElement;
                xmlNodeList = xmlRoot.GetElementsByTagName(xmlScoresNodeName);
                if (xmlNodeList.Count > 0)
                {
                    XmlElement xmlScores = xmlNodeList[0] as XmlElement;
                    
                    // A missing Kills attribute is read as an empty string, which Int32.Parse
                    // rejects, so the load ends in the catch with both scores at zero.
                    string attribute = xmlScores.GetAttribute(xmlScoresKillsAttributeName);
                    if (attribute != null)
                    {
                        ScoresForKills = Int32.Parse(attribute);
                    }
                    
                    attribute = xmlScores.GetAttribute(xmlScoresWinsAttributeName);
                    if (attribute != null)
                    {
                        ScoresForWins = Int32.Parse(attribute);
                    }
                }
            }
        }
        catch (Exception)
        {
            // Nothing to load
            DebugExtension.LogError("Something went wrong while loading player statistics data");
            // Resetting here undoes a partial read: if Kills parses as 12 but Wins holds "abc",
            // Kills is put back to 0 as well.
            Clear();
        }

    }

    private void Store(XmlDocument doc, XmlElement root)
    {
        // Every call appends a new PlayerStatistics element, and Load reads only the first one
        // under root.
        XmlElement xmlRoot = doc.CreateElement(xmlRootName);

        XmlElement xmlScores = doc.CreateElement(xmlScoresNodeName);
        xmlScores.SetAttribute(xmlScoresKillsAttributeName, ScoresForKills.ToString());
        xmlScores.SetAttribute(xmlScoresWinsAttributeName, ScoresForWins.ToString());

        xmlRoot.AppendChild(xmlScores);

        root.AppendChild(xmlRoot);
    }

    private void Clear()
    {
        ScoresForKills = 0;
        ScoresForWins = 0;
    }

    #endregion
}
