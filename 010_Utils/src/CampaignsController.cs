/*
 * Keeps a list of campaign prefabs and one live copy of the selected campaign, which sits as a
 * child of this persistent singleton. setActiveCampaign destroys the previous child and
 * instantiates the chosen prefab. It then restores the copy's level states from the player
 * profile, or saves the prefab's defaults when the profile has none yet. Next/previous navigation
 * and the first/last checks skip any entry unless its exact type is CampaignSequenceDescriptor and
 * its name isn't "Campaign_Tutorial". Start activates the entry at activeCampaignID, which begins
 * at 0, so the first list entry is live after startup when the list is non-empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignsController : SingletonMonoBehaviour<CampaignsController> {
    [SerializeField]
    private List<LevelSequenceDescriptor> campaigns = new List<LevelSequenceDescriptor>();
    
    /// <summary>
    /// activeCampaign is the instantiated copy, not the prefab held in campaigns; activeCampaignID
    /// is that prefab's position in campaigns.
    /// </summary>
    private LevelSequenceDescriptor activeCampaign = null;
    private int activeCampaignID = 0;

    public CampaignsController() {
        SetSingletonType(typeof(CampaignsController));
    }

    public override bool isSingletonObject
    {
        get
        {
            return true;
        }
    }

    public void setActiveCampaign(int ID) {
        // IDs at or past the end of the list are ignored, and the current campaign stays live.
        if (ID >= campaigns.Count)
            return;

        activeCampaignID = ID;

        // Only the first LevelSequenceDescriptor found under this object is removed. Destroy takes
        // effect at the end of the frame, so the old copy still exists while the new one is set
        // up.
        LevelSequenceDescriptor oldCampaign = GetComponentInChildren<LevelSequenceDescriptor>();
        if (oldCampaign != null) {
            Destroy(oldCampaign.gameObject);
        }
        GameObject newCampaign = GameObject.Instantiate(campaigns[activeCampaignID].gameObject) as GameObject;
        // Instantiate names the copy with a "(Clone)" suffix. Restoring the prefab name matters
        // because the profile stores and looks up progress by activeCampaign.name.
        newCampaign.name = campaigns[activeCampaignID].name;
        
        newCampaign.transform.parent = transform;
        newCampaign.transform.localPosition = transform.localPosition;
        newCampaign.transform.localScale = Vector3.one;

        activeCampaign = newCampaign.GetComponentInChildren<LevelSequenceDescriptor>();

        // When the profile has no entry for this campaign, the fresh copy's state is saved so that
        // the next load finds it.
        if (!LoadActiveCampaignParams()) {
            StoreActiveCampaignParams();
        }
    }

    public int GetCampaignIndexByName(string campaignName) {
        // Returns the first entry whose campaignName matches, or -1 when none does;
        // GetCampaignIndexByPrefabName does the same using the prefab object's name.
        int index = -1;
        for (int i = 0; i < campaigns.Count; ++i) {
            if (campaigns[i].campaignName == campaignName) {
                index = i;
                break;
            }
        }
        return index;
    }

    public int GetCampaignIndexByPrefabName(string campaignName)
    {
        int index = -1;
        for (int i = 0; i < campaigns.Count; ++i)
        {
            if (campaigns[i].name == campaignName)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public int GetCampaignIndexByType<TCampaignType>() where TCampaignType : LevelSequenceDescriptor {
        int index = -1;
        System.Type type = typeof(TCampaignType);
        for (int i = 0; i < campaigns.Count; ++i) {
            // Exact type comparison, so an entry whose type is a subclass of TCampaignType does
            // not match.
            if (campaigns[i].GetType() == type) {
                index = i;
                break;
            }
        }

        return index;
    }

    public bool IsActiveCampaignFirst() {
        if (activeCampaignID == 0) {
            return true;
        }

        // Walks backwards looking for any eligible campaign. Example: entries [Campaign_Tutorial,
        // A, B] with A and B of type CampaignSequenceDescriptor, and active index 1. Index 0 is
        // excluded by name, so A counts as first.
        int index = activeCampaignID - 1;
        bool findPrevCampaign = false;
        for (; index >= 0; --index) {
            if (campaigns[index].GetType() == typeof(CampaignSequenceDescriptor)
                && campaigns[index].name != "Campaign_Tutorial") {
                findPrevCampaign = true;
                break;
            }
        }
        return !findPrevCampaign;
    }

    public bool IsActiveCampaignLast()
    {
        if (activeCampaignID == campaigns.Count - 1)
        {
            return true;
        }

        // Mirror of IsActiveCampaignFirst, scanning forward from the entry after the active one.
        int index = activeCampaignID + 1;
        bool findNextCampaign = false;
        for (; index < campaigns.Count; ++index)
        {
            if (campaigns[index].GetType() == typeof(CampaignSequenceDescriptor)
                && campaigns[index].name != "Campaign_Tutorial")
            {
                findNextCampaign = true;
                break;
            }
        }
        return !findNextCampaign;
    }

    public bool NextCampaign() {
        int index = activeCampaignID + 1;
        for (; index < campaigns.Count; ++index) {
            if (campaigns[index].GetType() == typeof(CampaignSequenceDescriptor)
                && campaigns[index].name != "Campaign_Tutorial") {
                break;
            }
        }

        // After the loop, index is the first eligible entry after the active one, or
        // campaigns.Count when none exists. True means a switch happened and more entries follow.
        // False covers both a switch to the final entry and no switch at all. Example: 4 entries,
        // active 0, eligible entry at 2: the campaign switches to 2 and the method returns true.
        if (index < campaigns.Count - 1) {
            setActiveCampaign(index);
            return true;
        }
        else if (index == campaigns.Count - 1) {
            setActiveCampaign(index);
            return false;
        }
        else {
            return false;
        }
    }

    public bool PrevCampaign()
    {
        int index = activeCampaignID - 1;
        for (; index >= 0; --index)
        {
            if (campaigns[index].GetType() == typeof(CampaignSequenceDescriptor)
                && campaigns[index].name != "Campaign_Tutorial")
            {
                break;
            }
        }

        // index is -1 when no eligible entry precedes the active one, which includes an active ID
        // of 0. A switch to entry 0 returns false, the same as reaching the start.
        if (index > 0)
        {
            setActiveCampaign(index);
            return true;
        }
        else if (index == 0)
        {
            setActiveCampaign(index);
            return false;
        }
        else
        {
            return false;
        }
    }

    public LevelSequenceDescriptor GetCampaignByIndex(int index) {
        // No bounds check is made; an index outside the list throws.
        return campaigns[index];
    }

    public LevelSequenceDescriptor getActiveCampaign() {
        return activeCampaign;
    }

    void Start () {
        // Runs after Awake; activeCampaignID is still 0 here unless it was set before Start.
        setActiveCampaign(activeCampaignID);                
    }

    void Awake() {
        // Keeps the controller, and with it the instantiated campaign child, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    public List<RewardBase> GetCurrentBattleRewards() {
        // Needs a live campaign with a selected level. Returns the current match's win rewards
        // list object itself, not a copy.
        return activeCampaign.getSelectedLevel().getCurrentMatch().rewards;
    }

    public bool LoadActiveCampaignParams() {
        HCPlayerProfileCompain profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();

        // Progress is keyed by the campaign's name; null means nothing has been stored for it yet.
        Dictionary<string, storeLevel> levels = profile.getLevels(activeCampaign.name);
        if (levels == null) {
            return false;
        }

        // Levels absent from the stored dictionary keep their prefab state. Stored match flags are
        // applied by position: with stored [true, false] and three matches, the third match
        // becomes false. Extra stored flags are ignored.
        foreach (LevelDescriptor level in activeCampaign.levels) {

            if (levels.ContainsKey(level.name)) {
                    level.locationType = levels[level.name].state;
                
                
                level.isSelected = false;
                List<bool> matches = levels[level.name].matches;
                int i = 0;
                foreach (LevelMatch match in level.avaliableMatches) {
                    if (i < matches.Count)
                        match.completed = matches[i];
                    else
                        match.completed = false;
                    i++;
                }
            }
        }

        // -1 leaves isLocked as it is; 1 locks the campaign, and any other value unlocks it.
        int lockStatus = profile.IsCampaignLocked(activeCampaign.name);
        if (lockStatus != -1) {
            activeCampaign.isLocked = lockStatus == 1 ? true : false;
        }

        // Selection runs last, after states and completions are restored and isSelected has been
        // cleared on each restored level.
        activeCampaign.SelectLastOpenedLevel();

        return true;
    }

    public bool StoreActiveCampaignParams() {
        HCPlayerProfileCompain profile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
        // Always returns true; what gets saved is whatever StoreCampaign reads from the live copy.
        profile.StoreCampaign(activeCampaign);
        return true;
    }

    public void ResetActiveCampaign() {
        // Any saving is left to the campaign's own Reset; the ChallengeLedderDescriptor override
        // stores the profile itself.
        activeCampaign.Reset();
    }

    public void ResetCurrentLevel() {
        // Clears the selected level's match completions and sets it to Normal, then saves the
        // whole campaign.
        activeCampaign.getSelectedLevel().Reset();
        StoreActiveCampaignParams();
    }

    public Color GetPlayerColor(string ID) {
        // Unknown IDs give Color.clear, which is fully transparent.
        switch (ID) {
            case "playerlayer":
                return activeCampaign.PlayerColor;
            
            case "green_player":
                return activeCampaign.EnemyColor;
            
            default:
                return Color.clear;
        }
    }
}
