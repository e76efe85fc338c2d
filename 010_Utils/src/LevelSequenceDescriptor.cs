/*
 * Represents one chapter of levels, built from the LevelDescriptor components under this object,
 * and tracks which of them is selected. The selection drives starting, winning and losing that
 * level's current match. A selection is recorded in two places: the level's isSelected flag and a
 * player-profile property keyed by this GameObject's name plus "_SelectedLevel". Colours and
 * time-purchase settings come from the selected level when it overrides them. Otherwise they come
 * from this chapter's serialized fields, and for time purchase those fields are only defaults
 * passed to the remote configuration lookup. The remote store and read methods handle the four
 * time-purchase values and then recurse into direct child levels.
 */
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;
using System;

//Здесь хранится последовательность уровней(обычно это одна глава)
public abstract class LevelSequenceDescriptor : MonoBehaviour, IRemoteConfigurationSeriazable
{
    public GameObject MapMarkerPrefab;
    public Sprite WorldMapBack;

    public List<LevelDescriptor> levels;

    /// <summary>
    /// Stays null until selectLevel, getSelectedLevel, SelectFirstOpenedLevel or
    /// SelectLastOpenedLevel sets it. StartSelectedLevel, WinActiveMatch and LoseActiveMatch
    /// dereference it without checking, so one of those must run first.
    /// </summary>
    LevelDescriptor selectedLevel = null;//Выбранный главой, по нему будет производиться старт
    
    [SerializeField]
    bool locked = false;// Закрыта ли глава
    [SerializeField]
    Vector3 minimapMarkerPos = default(Vector3);
    [SerializeField]
    Vector3 minimapPos;

    public string campaignName = string.Empty;
    public string musicID = string.Empty;

    [SerializeField]
    int baseScoreForMatches = 5;
    [SerializeField]
    Color playerColor = Color.red;
    [SerializeField]
    Color enemyColor = Color.blue;
    
    [SerializeField]
    bool canBuyTime = false;
    [SerializeField]
    Money.InternalType moneyType = default(Money.InternalType);
    [SerializeField]
    int costTime = default(int);
    [SerializeField]
    int timeInSeconds = default(int);
    
    /// <summary>
    /// These keys pair each remote value with its serialized default;
    /// StoreValuesToRemoteConfiguration, ReadFromRemoteConfiguration and the time-purchase getters
    /// must all use the same key.
    /// </summary>
    private static string canBuyTimeKey = "CanBuyTime";
    private static string moneyTypeKey = "MoneyType";
    private static string costTimeKey = "CostTime";
    private static string timeInSecondsKey = "TimeInSeconds";

    #region Helpers

    /// <summary>
    /// Выбранный Уровень
    /// </summary>
    public LevelDescriptor SelectedLevel
    {
        get
        {
            return selectedLevel;
        }
    }
    /// <summary>
    /// Доступность главы для прохождения
    /// </summary>
    public bool isLocked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }
    
    /// <summary>
    /// Кол-во очков за матч прохождения в данной главе
    /// </summary>
    public int BaseScoreForMatches
    {
        get
        {
            return baseScoreForMatches;
        }
    }
    
    public Vector3 MinimapMarkerPosition
    {
        get
        {
            return minimapMarkerPos;
        }
        set
        {
            minimapMarkerPos = value;
        }
    }
    
    public Vector3 MinimapPosition
    {
        get
        {
            return minimapPos;
        } 
        set
        {
            minimapPos = value;
        }
    }
    
    public Color PlayerColor
    {
        get
        {
            // The level's override flag wins; with no selected level, or with the flag off, the
            // chapter colour is returned.
            if (selectedLevel != null && selectedLevel.playerColorOverride)
            {
                return selectedLevel.PlayerColor;
            }
            else
            {
                return playerColor;
            }
        }
        set
        {
            playerColor = value;
        }
    }
    
    public Color EnemyColor
    {
        get
        {
            if (selectedLevel != null && selectedLevel.enemyColorOverride)
            {
                return selectedLevel.EnemyColor;
            }
            else
            {
                return enemyColor;
            }
        }
        set
        {
            enemyColor = value;
        }
    }

    public bool CanBuyTime
    {
        get
        {
            // In this getter and the three below, the selected level's CanBuyTime is the switch
            // for all four time-purchase values. When it is true, the level supplies every value.
            // When it is false, the level's cost, money type and time are ignored and the remote
            // lookup decides.
            if (selectedLevel != null && selectedLevel.CanBuyTime) {
                return selectedLevel.CanBuyTime;
            }
            
            // The remote store holds ints, so the bool default goes in as 1 or 0 and any non-zero
            // result reads as true.
            return RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, canBuyTimeKey, canBuyTime ? 1 : 0) == 0 ? false : true;
        }
    }

    public Money.InternalType MoneyType
    {
        get
        {
            if (selectedLevel != null && selectedLevel.CanBuyTime) {
                return selectedLevel.MoneyType;
            }
            
            // The enum travels as its int value, both as the default passed in and as the stored
            // value.
            return (Money.InternalType) RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, moneyTypeKey, (int) moneyType);
        }
    }

    public int CostTime
    {
        get
        {
            if (selectedLevel != null && selectedLevel.CanBuyTime) {
                return selectedLevel.CostTime;
            }
            
            return RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, costTimeKey, costTime);
        }
    }

    public int TimeInSeconds
    {
        get
        {
            if (selectedLevel != null && selectedLevel.CanBuyTime) {
                return selectedLevel.TimeInSeconds;
            }
            
            return RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, timeInSecondsKey, timeInSeconds);
        }
    }


    #endregion

    void Awake()
    {
        // Any inspector-assigned list is replaced, so the list always reflects the hierarchy at
        // Awake. Its order is the hierarchy order that first, last, next and previous rely on.
        levels = new List<LevelDescriptor>();
        GetComponentsInChildren(levels);
    }

    /// <summary>
    /// Начать уровень по имени
    /// </summary>
    public void StartLevel(string name)
    {
        // Matching is by GameObject name. This path neither changes selectedLevel nor charges
        // energy.
        LevelDescriptor level = getLevel(name);
        if (level != null)
        {
            string sceneName = level.SceneName;

            // The level's current match is chosen before the scene load is requested, so it is
            // already set when the level is played.
            level.selectMatch();
            DebugExtension.Log("Strating load level - " + sceneName);

            // The same scene name is written to GameOptions and passed to the loader.
            GameOptions.GetInstance().levelToLoad = sceneName;
            GlobalControllers.Instance.LevelLoadController.LoadLevel (sceneName, "GameWorld", String.Empty);
        }
        else
        {
            DebugExtension.Log("Can't find level with name: " + name);
        }
    }

    /// <summary>
    /// Запустить выбранный уровень
    /// </summary>
    public virtual bool StartSelectedLevel(bool startfree = false)
    {
        // Stays false when the profile has no money component, the level has no current match, or
        // energy is short; true means a load was requested.
        bool started = false;
        string sceneName = selectedLevel.SceneName;

        selectedLevel.selectMatch();
        LevelMatch selectedMatch = selectedLevel.getCurrentMatch();

        HCPlayerProfileMoney money = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (money != null && selectedMatch != null)
        {
            // A free start skips both the energy check and the charge.
            if (startfree)
            {
                DebugExtension.Log("Strating load level - " + sceneName);

                GameOptions.GetInstance().levelToLoad = sceneName;
                GlobalControllers.Instance.LevelLoadController.LoadLevel (sceneName, "GameWorld", String.Empty);
                started = true;
            }
            else if (money.IsCanPay(Money.InternalType.Energy, selectedMatch.Cost))
            {
                // The match cost is deducted before loading; for example, Cost 5 with 12 energy
                // leaves 7.
                money.ChangeMoney(Money.InternalType.Energy, -selectedMatch.Cost, true, true, true, true);

                DebugExtension.Log("Strating load level - " + sceneName);

                GameOptions.GetInstance().levelToLoad = sceneName;
                GlobalControllers.Instance.LevelLoadController.LoadLevel (sceneName, "GameWorld", String.Empty);
                started = true;
            }
            else
            {
                // Nothing is loaded on this path, and the method returns false.
                DebugExtension.LogError("No energy!");
            }
        }

        return started;
    }


    /// <summary>
    /// Получить уровень по имени
    /// </summary>
    public LevelDescriptor getLevel(string name)
    {
        // In play mode the list cached in Awake is searched. Outside play mode Awake may not have
        // run, so children are scanned on each call, with the local array shadowing the field. The
        // first name match wins, and null means no match.
        if (Application.isPlaying)
        {
            foreach (LevelDescriptor t in levels)
            {
                if (t.name == name)
                    return t;
            }
        }
        else
        {
            LevelDescriptor[] levels = GetComponentsInChildren<LevelDescriptor>();

            foreach (LevelDescriptor t in levels)
            {
                if (t.name == name)
                    return t;
            }
        }

        return null;
    }

    /// <summary>
    /// Закончить глобальный матч компании
    /// </summary>
    public virtual void WinActiveMatch()
    {
        // The match is saved as last played and completed, and its rewards are applied, before the
        // profile is told. The end-of-level handling below only runs after the match is recorded.
        LevelMatch match = selectedLevel.getCurrentMatch();
        selectedLevel.SaveLastPlayedMatch();
        int count = selectedLevel.GetMatchesCount();

        match.Complete();
        match.ApplyRewards();

        HCPlayerProfileCompain profileCompanyComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
        profileCompanyComponent.CompleteMatch(name, selectedLevel.name, match.ID);
        // Match IDs are zero-based, so with 3 matches, winning ID 2 finishes the level.
        if (match.ID == selectedLevel.GetMatchesCount() -1 )
        {
            // A replayable level is reset and recorded as reset and then completed. Any other
            // level is marked Passed, completed and locked in the profile, and deselected, though
            // selectedLevel still points to it.
            if (selectedLevel.CanReplay)
            {
                SelectedLevel.Reset();

                profileCompanyComponent.ResetLevel(name, SelectedLevel.name);
                profileCompanyComponent.CompleteLevel(name, selectedLevel.name);
            }
            else
            {
                selectedLevel.locationType = LocationType.Passed;
                profileCompanyComponent.CompleteAndLockLevel(name, selectedLevel.name);

                selectedLevel.isSelected = false;
            }
        }

        // Ads are enabled only when both this level's name and this chapter's GameObject name
        // equal the controller's configured names.
        var adShowingTimersController = SingletonMonoBehaviour<AdShowingTimersController>.Instance;
        if (adShowingTimersController != null &&
            selectedLevel.name == adShowingTimersController.EnableAdsLevelName &&
            gameObject.name == adShowingTimersController.EnableAdsCampaignName)
        {
            adShowingTimersController.adsEnabled = true;
        }
    }

    /// <summary>
    /// Обработать поражение в матче
    /// </summary>
    public virtual void LoseActiveMatch()
    {
        // A loss neither completes the match nor touches the profile; it applies lose rewards and
        // reports the event when an AchievementManager exists.
        LevelMatch match = selectedLevel.getCurrentMatch();
        match.ApplyLoseRewards();

        if(SingletonMonoBehaviour<AchievementManager>.Instance)
            SingletonMonoBehaviour<AchievementManager>.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchBattleLose, null);
    }

    /// <summary>
    /// Все уровни
    /// </summary>
    public LevelDescriptor[] getAllLevels()
    {
        // A new array is returned, so changing it does not alter the cached list.
        LevelDescriptor[] res = new LevelDescriptor[levels.Count];
        levels.CopyTo(res);
        return res;
    }

    /// <summary>
    /// Clears the flag and the saved profile property but keeps the selectedLevel reference, so
    /// SelectedLevel and the getters still see it.
    /// </summary>
    public void DeselectSelected()
    {
        if (selectedLevel != null)
        { 
            selectedLevel.isSelected = false; 
        }

        HCPlayerProfileLocalProperties localProperties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        if (localProperties != null)
        {
            // Same key that selectLevel writes: this GameObject's name plus "_SelectedLevel".
            localProperties.RemoveProperty(name + "_SelectedLevel");
        }
    }

    /// <summary>
    /// Выбрать уровень
    /// </summary>
    public LevelDescriptor selectLevel(string name)
    {
        if (selectedLevel != null)
        {
            selectedLevel.isSelected = false;
        }

        // The name must belong to an existing level: getLevel returns null otherwise, and the next
        // line dereferences the result. The old selection has already been cleared by then.
        selectedLevel = getLevel(name);
        selectedLevel.isSelected = true;

        HCPlayerProfileLocalProperties localProperties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        if (localProperties != null)
        {
            // The parameter hides the object's name, so base.name supplies the key and the
            // parameter supplies the stored value.
            localProperties.SetProperty(base.name + "_SelectedLevel", name);
        }

        return selectedLevel;
    }

    /// <summary>
    /// Получить выбранный уровень
    /// </summary>
    public LevelDescriptor getSelectedLevel()
    {
        // This fallback to the first level sets neither isSelected nor the profile property.
        if (selectedLevel == null && levels.Count > 0)
        {
            selectedLevel = levels[0];
        }

        return selectedLevel;
    }

    /// <summary>
    /// Выбрать первый открытый уровень
    /// </summary>
    public bool SelectFirstOpenedLevel()
    {
        if (selectedLevel != null)
        {
            selectedLevel.isSelected = false;
        }

        // The first level in list order whose type is Normal is chosen. If none is Normal, false
        // is returned and the old reference is kept with its flag already cleared.
        foreach (LevelDescriptor l in levels)
        {
            if (l.locationType == LocationType.Normal)
            {
                selectedLevel = l;
                selectedLevel.isSelected = true;

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Выбрать последний открытый уровень
    /// </summary>
    public bool SelectLastOpenedLevel()
    {
        if (selectedLevel != null)
        {
            selectedLevel.isSelected = false;
        }

        // The first pass prefers the last Normal level that cannot be replayed. For example, with
        // [Normal non-replayable, Normal replayable], index 0 is chosen. The second pass accepts
        // any Normal level.
        for (int i = levels.Count - 1; i >= 0; i--)
        {
            if (levels[i].locationType == LocationType.Normal && !levels[i].CanReplay)
            {
                selectedLevel = levels[i];
                selectedLevel.isSelected = true;
                return true;
            }
        }

        for (int i = levels.Count - 1; i >= 0; i--)
        {
            if (levels[i].locationType == LocationType.Normal)
            {
                selectedLevel = levels[i];
                selectedLevel.isSelected = true;
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Получить следующий уровень
    /// </summary>
    public virtual LevelDescriptor getNextLevel()
    {
        // IndexOf gives -1 when the selection is null or absent, so i + 1 is 0 and the first level
        // is returned if it is Normal.
        int i = levels.IndexOf(selectedLevel);
        if (i + 1 < levels.Count)
        {
            // A Locked or Passed neighbour yields null; it is not skipped over.
            if (levels[i + 1].locationType == LocationType.Normal)
                return levels[i + 1];
            else
                return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Получить предыдущий уровень
    /// </summary>
    public virtual LevelDescriptor getPreviousLevel()
    {
        // A missing selection gives -1 and the first level gives 0, and both return null.
        int i = levels.IndexOf(selectedLevel);
        if (i > 0)
        {
            if (levels[i - 1].locationType == LocationType.Normal)
                return levels[i - 1];
            else
                return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Поместить все уровни в начальное состояние, чтобы начать с первого
    /// </summary>
    public virtual void Reset()
    {
        // Every match is cleared and every level locked, then the first is reopened. This needs a
        // non-empty list, and the resulting state is stored to the profile.
        foreach (LevelDescriptor l in levels)
        {
            foreach (var t in l.avaliableMatches)
            {
                t.completed = false;
            }

            l.locationType = LocationType.Locked;
        }

        levels[0].locationType = LocationType.Normal;
        HCPlayerProfileCompain profileCompain = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
        profileCompain.StoreCampaign(this);
    }


    public void StoreToRemoteConfiguration()
    {
        // The value-storing calls take no chapter argument, so they must run between Begin and End
        // for this chapter.
        RemoteConfigurationCore.BeginCampaignConfigurator (this);
        StoreValuesToRemoteConfiguration ();
        RemoteConfigurationCore.EndCampaignConfigurator ();
    }

    protected virtual void StoreValuesToRemoteConfiguration()
    {
        // The bool is written as "1" or "0", matching the non-zero test used when reading.
        RemoteConfigurationCore.StoreCampaignConfiguratorValue (canBuyTimeKey, canBuyTime ? "1" : "0");
        RemoteConfigurationCore.StoreCampaignConfiguratorValue (moneyTypeKey, ((int) moneyType).ToString());
        RemoteConfigurationCore.StoreCampaignConfiguratorValue (costTimeKey, costTime.ToString());
        RemoteConfigurationCore.StoreCampaignConfiguratorValue (timeInSecondsKey, timeInSeconds.ToString());


        // Only direct children are visited, unlike the Awake list. Children without a
        // LevelDescriptor, or whose LevelDescriptor is not IRemoteConfigurationSeriazable, are
        // skipped.
        for(int i = 0; i < transform.childCount; i++)
        {
            LevelDescriptor level = transform.GetChild (i).GetComponent<LevelDescriptor> ();
            IRemoteConfigurationSeriazable childConfiguration = level as IRemoteConfigurationSeriazable;
            if(childConfiguration == null)
            {
                continue;
            }

            childConfiguration.StoreToRemoteConfiguration ();
        }
    }


    public void ReadFromRemoteConfiguration()
    {
        // The campaign's remote values are copied into the serialized fields, with the fields as
        // the fallback; a selected level's settings are not used here.
        canBuyTime = RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, canBuyTimeKey, canBuyTime ? 1 : 0) == 0 ? false : true;
        moneyType = (Money.InternalType) RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, moneyTypeKey, (int) moneyType);
        costTime = RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, costTimeKey, costTime);
        timeInSeconds = RemoteConfigurationCore.Instance.GetCampaignConfigurationValue (this, timeInSecondsKey, timeInSeconds);

        // The child traversal mirrors the store side, so each child reads what it stored.
        for(int i = 0; i < transform.childCount; i++)
        {
            LevelDescriptor level = transform.GetChild (i).GetComponent<LevelDescriptor> ();
            IRemoteConfigurationSeriazable childConfiguration = level as IRemoteConfigurationSeriazable;
            if(childConfiguration == null)
            {
                continue;
            }

            childConfiguration.ReadFromRemoteConfiguration ();
        }
    }
}
