/*
 * Collects the AchievementContainer children, lets code raise achievement events to the handlers
 * registered for each event, and keeps achievement progress in step with the player profile and
 * the social network. Start fills the container list, creates the handler table, initialises each
 * container with this manager, then reconciles stored profile data. After that, FixedUpdate pushes
 * collected progress to the social network whenever something has marked it dirty, and
 * Synchronizer ends each round so the next push can start.
 */
using UnityEngine;
using System.Collections.Generic;


public class AchievementManager : SingletonMonoBehaviour<AchievementManager>
{
    public enum AchievementEvent
    {
        AchMatchComplete,
        AchUnitDeath,
        AchMoneyChanged,
        AchGoldenMoneyChanged,
        AchBoosterOpened,
        AchInGameMoneyUpdated,
        AchBattleBegin,
        AchBattleEnd,
        AchCardAdded,
        AchBuildingDestroyed,
        AchBattleWin,
        AchLevelUnlocked,
        AchCampaignUnlocked,
        AchBattleLose,
        AchSocialLogin
    }
    /// <summary>
    /// Maps each event to one multicast delegate; Subscribe combines handlers, so a handler added
    /// twice runs twice per event.
    /// </summary>
    Dictionary<AchievementEvent, System.Action<AchievementEvent, object[]>> events;
    [HideInInspector]
    public List<AchievementContainer> achievements;
	
	public static bool IsInited {get;private set;}

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }


    /// <summary>
    /// dirty asks for a sync and in_progress blocks another until Synchronizer reports back; Start
    /// sets dirty so the first eligible FixedUpdate syncs.
    /// </summary>
    private bool dirty;
    private bool in_progress;

    void Start()
    {
        achievements = new List<AchievementContainer>();
        GetComponentsInChildren<AchievementContainer>(achievements);
        // Created before Init, because Init hands this manager to each container and Subscribe
        // writes into this dictionary.
        events = new Dictionary<AchievementEvent, System.Action<AchievementEvent, object[]>>();
        Init();
        LoadAchievements();
		IsInited = true;
        dirty = true;
        in_progress = false;
    }
    
    void Init()
    {
        SocialNetworksManager.Instance.AchievementsSynchronizedObserver.Subscribe(Synchronizer);
        foreach (AchievementContainer achievement in achievements)
        {
            achievement.Init(this);
        }
    }

    public void Subscribe(AchievementEvent targetEvent, System.Action<AchievementEvent, object[]> handler)
    {
        if (events.ContainsKey(targetEvent))
        {
            events[targetEvent] = events[targetEvent] + handler;
        }
        else
            events.Add(targetEvent, handler);
    }

    /// <summary>
    /// Invokes every handler subscribed to e with the extra arguments; an event nobody subscribed
    /// to is silently dropped.
    /// </summary>
    public void RegisterEvent(AchievementEvent e, params object[] p)
    {
        if (events.ContainsKey(e))
        {
            if (events[e] != null)
                events[e](e, p);
        }
    }
    void LoadAchievements()
    {
        var playerProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileAchievements>();
        foreach (AchievementContainer achievementContainer in achievements)
        {
            foreach (AchievementDescriptor description in achievementContainer.achievementsDescriptors)
            {
                foreach (BaseAchievement subAchievement in description.subAchievements)
                {
                    // Each sub-achievement is reconciled with profile data before its descriptor
                    // is, keyed by container UnicID and descriptor UnicID.
                    playerProfile.ActualizeAchievementData(achievementContainer.UnicID, description.UnicID, subAchievement);

                }
                playerProfile.ActualizeAchievementDescriptor(achievementContainer.UnicID, description);
            }

        }
    }

    void FixedUpdate()
    {
        // All containers write into one int-to-int dictionary passed by ref, sent in a single
        // SyncAchievements call; SetDirty during the round trip triggers one more sync once
        // in_progress clears.
        if(dirty && !in_progress && SocialNetworksManager.Instance.CheckMainNetwork()){
            var dic = new Dictionary<int, int>();
            foreach (AchievementContainer achievement in achievements)
            {
                achievement.CollectAchievementDataForSync(ref dic);
            }
            SocialNetworksManager.Instance.SyncAchievements(dic);            
            dirty = false;
            in_progress = true;
        }
    }

    void Synchronizer(Dictionary<int, int> dic){
        DebugExtension.Log("Synchronizer");

        if(dic!=null){
            DebugExtension.Log("dic != null, count =" +dic.Count);
        }
        else{
            DebugExtension.Log("dic == null");           
        }        
        
        if(dic!=null){
        foreach(var kvp in dic){
                DebugExtension.Log("key: "+kvp.Key +", value: "+kvp.Value);
            }
        }
        // Clearing in_progress lets FixedUpdate send again; the returned dictionary is only
        // logged.
        in_progress = false;
    }

    void ResyncData(Dictionary<int, int> dic)
    {       
    }

    Dictionary<int, int> CollectSyncData(){
        return null;
    }

    public void SetDirty()
    {
        dirty = true;
    }

    /// <summary>
    /// Expects "containerId.descriptorId": "a.b" finds descriptor b inside container a, while "a"
    /// or "a.b.c" splits into 1 or 3 parts and yields null, as does an id that matches nothing.
    /// </summary>
    public AchievementDescriptor GetDescriptionByID(string ID)
    {
        var buffer = ID.Split('.');
        if (buffer.Length != 2)
            return null;
        foreach (var container in achievements)
        {
            if (container.UnicID != buffer[0])
                continue;
            foreach (var description in container.achievementsDescriptors)
            {
                if (description.UnicID != buffer[1])
                    continue;
                return description;
            }
        }
        return null;
    }

    void ForceSync()
    {
        SetDirty();
    }

    void ForceSet(string index)
    {
        // int.Parse throws FormatException on non-numeric text; the parsed value goes to every
        // container.
        int experiance = int.Parse(index);
        foreach (var container in achievements)
        {
            container.ForceSet(experiance);
        }
    }
}
