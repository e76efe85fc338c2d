/*
 * Keeps campaign progress for the player profile: per campaign name, a map of level names to
 * storeLevel records (state, completedOnce and a list of per-match completion flags), plus a
 * separate map of campaign lock flags. StoreCampaign seeds or refreshes these maps from
 * level-sequence descriptors. The Complete, Unlock and Reset methods change them in place, and
 * CompleteMatch, UnlockLevel and UnlockCampaign raise achievement events when the achievement
 * manager exists. StoreNet writes nested campaign, level and match nodes. LoadNet clears the level
 * map and reads the same nodes back through three chained reader callbacks that pass the current
 * campaign and level names down as user data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class HCPlayerProfileCompain : HCPlayerProfileBase
{
	
	/// <summary>
	/// Campaign name to level name to stored level; StoreNet writes only campaigns that have an
	/// entry here.
	/// </summary>
	Dictionary<string, Dictionary<string , storeLevel>> levels;
	/// <summary>
	/// Lock flags are kept apart from levels: Reset does not clear them, and UnlockCampaign can add
	/// a name that has no level map and so is never written by StoreNet.
	/// </summary>
	Dictionary<string, bool> campaignsLocking;
	
	public HCPlayerProfileCompain(HCPlayerProfile pp)
	{
		levels = new Dictionary<string, Dictionary<string, storeLevel>>();
		campaignsLocking = new Dictionary<string, bool>();
	}

	public override void LoadNet(System.Xml.XmlDocument doc, System.Xml.XmlElement root, int baseVersion, int saveVersion)
	{
		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		// Reset runs before parsing, so campaigns and levels absent from the saved document do not
		// survive the load.
		Reset();
		if(parser != null)
		{
            parser.EnumirateNodes("campaign", CampaignsReader, null, null);
		}
	}

	public override void StoreNet(System.Xml.XmlDocument doc, System.Xml.XmlElement root, int version)
	{
		HCXMLParser parser = HCXMLParser.OpenXMLParser(doc, root);
		if(parser != null)
		{
			foreach(string key in levels.Keys)
			{
				object node = parser.CreateNode("campaign", null);
				if(node != null)
				{
					parser.SetValue(node, "ID", key);
					parser.SetValue(node, "Locked", campaignsLocking[key].ToString());
				}
				foreach(string innerkey in levels[key].Keys)
				{
					object inner = parser.CreateNode("level", node);
					if(inner != null)
					{
						parser.SetValue(inner, "ID", innerkey);
						parser.SetValue(inner, "state", levels[key][innerkey].state.ToString());
						parser.SetValue(inner, "completedOnce", levels[key][innerkey].completedOnce.ToString());
					}
                    // Match IDs are written as positions 0, 1, 2 and so on; MatchesReader ignores
                    // them and rebuilds the list in node order.
                    int idx = 0;
					foreach(bool b in levels[key][innerkey].matches)
					{
						object submatch = parser.CreateNode("match", inner);
						if(submatch != null)
						{
							parser.SetValue(submatch, "completed", b.ToString());
                            parser.SetValue(submatch, "ID", idx.ToString());
                            ++idx;
						}
					}
				}
			}
		}
	}
	
	public List<bool> getMatches(string campaignID, string levelID)
	{
		if(levels.ContainsKey(campaignID) && levels[campaignID].ContainsKey(levelID))
		{
			return levels[campaignID][levelID].matches;
		}
		return null;
	}
	
	public Dictionary<string , storeLevel> getLevels(string campaignID)
	{
		if(levels.ContainsKey(campaignID))
		{
			return levels[campaignID];
		}
		return null;
	}

	public void StoreCampaign(LevelSequenceDescriptor c)
	{
		string cID = c.name;
		
		// A campaign seen for the first time gets an empty level map; the lock flag is then taken
		// from the descriptor on every call.
		if(!levels.ContainsKey(cID))
		{
			levels.Add(c.name, new Dictionary<string, storeLevel>());
			if(!campaignsLocking.ContainsKey(c.name))
			{
				campaignsLocking.Add(c.name, c.isLocked);
			}
		}
		
		campaignsLocking[c.name] = c.isLocked; 
		
		foreach(LevelDescriptor l in c.levels)
		{
			if(!levels[cID].ContainsKey(l.name))
			{
				levels[cID].Add(l.name, new storeLevel());
			}
			
			// The match list is rebuilt from the descriptor each time, so its completion flags
			// replace whatever was stored for this level.
			levels[cID][l.name].matches.Clear();
			foreach(LevelMatch m in l.avaliableMatches)
			{
				levels[cID][l.name].matches.Add(m.completed);
			}
			levels[cID][l.name].state = l.locationType;
		}
	}
	
	public bool CompleteMatch(string cID, string lID, int mID)
	{
		// mID indexes the level's match list; for a list of three matches, an mID of 3 or more
		// returns false and changes nothing.
		if(levels.ContainsKey(cID) && levels[cID].ContainsKey(lID) && levels[cID][lID].matches.Count > mID)
		{
			levels[cID][lID].matches[mID] = true;

			if (SingletonMonoBehaviour<AchievementManager>.Instance)
			SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchBattleWin, cID, lID, mID);
			return true;
		}
		return false;
	}
	
	public bool UnlockLevel(string cID, string lID)
	{
		if(levels.ContainsKey(cID) && levels[cID].ContainsKey(lID))
		{
			levels[cID][lID].state = LocationType.Normal;
			if (SingletonMonoBehaviour<AchievementManager>.Instance)
			SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchLevelUnlocked, cID, lID);
			return true;
		}
		return false;
	}
	
	public void UnlockCampaign(string name)
	{
		if(campaignsLocking.ContainsKey(name))
		{
			campaignsLocking[name] = false;
		}
		else
		{
			campaignsLocking.Add(name, false);
		}

		if(SingletonMonoBehaviour<AchievementManager>.Instance)
		SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchCampaignUnlocked, name);
	}
	
	/// <summary>
	/// Three-way result: 1 for locked, 0 for unlocked, and -1 when the name has no lock entry at
	/// all.
	/// </summary>
	public int IsCampaignLocked(string name)
	{
		if(campaignsLocking.ContainsKey(name))
		{
			return campaignsLocking[name]?1:0;
		}
		return -1;
	}
	
	public void UnlockAllLevels(string cID)
	{
		if(levels.ContainsKey(cID))
		{
			foreach(string key in levels[cID].Keys)
			{
				levels[cID][key].state = LocationType.Normal;
			}
		}
	}
	
	/// <summary>
	/// Marks every match done and every level Passed, but leaves completedOnce untouched and raises
	/// no achievement events.
	/// </summary>
	public void CompleteCampaign(string cID)
	{
		if(levels.ContainsKey(cID))
		{
            foreach (string key in levels[cID].Keys)
            {
				for(int i=0; i<levels[cID][key].matches.Count; i++)
				{
					levels[cID][key].matches[i] = true;
				}
                levels[cID][key].state = LocationType.Passed;
            }
		}
	}
	
	public bool CompleteAndLockLevel(string cID, string lID)
	{
		if(levels.ContainsKey(cID) && levels[cID].ContainsKey(lID))
		{
			levels[cID][lID].state = LocationType.Passed;
			levels[cID][lID].completedOnce = true; //at least once 
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unlike CompleteAndLockLevel, this leaves the level state as it was.
	/// </summary>
	public bool CompleteLevel(string cID, string lID)
	{
		if(levels.ContainsKey(cID) && levels[cID].ContainsKey(lID))
		{
			levels[cID][lID].completedOnce = true; //at least once 
			return true;
		}
		return false;
	}
	
    void CampaignsReader(HCXMLParser sender, object xml_node, object user_data)
    {
		string name = string.Empty;
        if (sender.GetValue(xml_node, "ID", ref name))
        {
            if (!levels.ContainsKey(name))
            {
                levels.Add(name, new Dictionary<string, storeLevel>());
				if(!campaignsLocking.ContainsKey(name))
				{
					campaignsLocking.Add(name, false);
				}
            }
			bool isLocked = false;
			if(sender.GetValue(xml_node, "Locked", ref isLocked))
    		{
				campaignsLocking[name] = isLocked;
			}
			sender.EnumirateNodes("level", LevelsReader, xml_node, name);
        }
    }
	
    void LevelsReader(HCXMLParser sender, object xml_node, object user_data)
    {
		string lname = string.Empty, state = string.Empty;
		// CampaignsReader passes the campaign name as user data and has already added its level
		// map, so the lookups below find it.
		string cname = user_data as string;
        if (sender.GetValue(xml_node, "ID", ref lname))
        {
            if (!levels[cname].ContainsKey(lname))
            {
                levels[cname].Add(lname, new storeLevel());
            }
			// Clearing first makes the match nodes that follow replace a list left by
			// StoreCampaign, not extend it.
			levels[cname][lname].matches.Clear();
			if(sender.GetValue(xml_node, "state", ref state))
    		{
				// StoreNet writes the state as its enum name, and it is parsed back by name here.
				levels[cname][lname].state = (LocationType)System.Enum.Parse(typeof(LocationType),state);
			}
			bool cmpO = false;
			if(sender.GetValue(xml_node, "completedOnce", ref cmpO))
    		{
				levels[cname][lname].completedOnce = cmpO;
			}
			// Campaign and level names travel to MatchesReader packed into one string, which is
			// split on the semicolon there.
			cname = cname + ";" + lname;
			sender.EnumirateNodes("match", MatchesReader, xml_node, cname);
    	}
	}

    void MatchesReader(HCXMLParser sender, object xml_node, object user_data)
    {
		string data = user_data as string;
		string[] strs = data.Split(new char[]{';'});
		string cname = strs[0];
		string lname = strs[1];
		bool b = false;
		if(sender.GetValue(xml_node, "completed", ref b))
    	{
            levels[cname][lname].matches.Add(b);
		}
	}

	/// <summary>
	/// Only the level map is cleared; campaign lock flags persist across Reset.
	/// </summary>
	public override void Reset()
	{
		levels.Clear();
	}
	
	/// <summary>
	/// Clears every match flag of the level; state and completedOnce are kept.
	/// </summary>
	public void ResetLevel(string cID, string lID)
	{
		if(levels.ContainsKey(cID) && levels[cID].ContainsKey(lID))
		{
			for(int i=0; i<levels[cID][lID].matches.Count; i++)
			{
				levels[cID][lID].matches[i] = false;
			}
		}
	}
	
}
