/*
 * Describes one level: its scene, title, map state, colours, and the LevelMatch components found
 * under it in Awake, with currentMatchID marking the match being played. The time-purchase getters
 * use the current match's own settings when that match allows buying time. Otherwise they fall
 * back to the level's values, looked up in RemoteConfigurationCore with the serialized field as
 * the default. The level writes its own values and then each direct child match's values to remote
 * configuration, and reads them back the same way. Until selectMatch runs, currentMatchID is 0 and
 * the current match is the first list entry.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelDescriptor : MonoBehaviour, IRemoteConfigurationSeriazable
{
    /// <summary>
    /// Keys for the level's remote configuration values; LevelMatch uses the same strings for its
    /// own entries.
    /// </summary>
    private static string canBuyTimeKey = "OverrideCanBuyTime";
    private static string moneyTypeKey = "MoneyType";
    private static string costTimeKey = "CostTime";
    private static string timeInSecondsKey = "TimeInSeconds";
    
    /// <summary>
    /// Set only by SaveLastPlayedMatch.
    /// </summary>
    private LevelMatch lastPlayedMatch = null;

    [SerializeField]
    private bool replay = false;

    [HideInInspector]
    public bool MapMarkerOverride = false;
    [HideInInspector]
    public GameObject MapMarker = null;

    [SerializeField]
    private bool canBuyTime = false;
    [SerializeField]
    private Money.InternalType moneyType = (Money.InternalType)(-1);
    [SerializeField]
    private int costTime = 0;
    [SerializeField]
    private int timeInSeconds = 0;

    public string SceneName = string.Empty;
    public string Title = string.Empty;
    public bool isSelected = false;
    public Texture avatar = null;
    public LocationType locationType = LocationType.Locked;
    /// <summary>
    /// Used as an index into avaliableMatches, yet selectMatch fills it from a match's ID, so the
    /// two agree only when each match ID equals its list position.
    /// </summary>
    int currentMatchID = 0;
    [HideInInspector]
    public bool playerColorOverride = false;
    [HideInInspector]
    public bool enemyColorOverride = false;
    [SerializeField]
    [HideInInspector]
    private Color playerColor = Color.red;
    [HideInInspector]
    [SerializeField]
    private Color enemyColor = Color.blue;
    [HideInInspector]
    public List<LevelMatch> avaliableMatches = null;



    public LevelMatch LastPlayedMatch
    {
        get
        {
            return lastPlayedMatch;
        }
    }
    public bool CanReplay
    {
        get
        {
            return replay;
        }
    }

    public bool CanBuyTime
    {
        get
        {
            // The current match takes over only when its own CanBuyTime is true. The same test
            // guards the other three getters, so all four values come from one source. Example: if
            // the match allows buying time, the match's values are used; otherwise the level's
            // remote value is used, with the serialized field as fallback.
            if (avaliableMatches != null && avaliableMatches[currentMatchID] != null &&
                avaliableMatches[currentMatchID].CanBuyTime)
            {
                return avaliableMatches[currentMatchID].CanBuyTime;
            }
            return RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, canBuyTimeKey, canBuyTime ? 1 : 0) != 0;
        }
    }
    public Money.InternalType MoneyType
    {
        get
        {
            if (avaliableMatches != null && avaliableMatches[currentMatchID] != null &&
                avaliableMatches[currentMatchID].CanBuyTime)
            {
                return avaliableMatches[currentMatchID].MoneyType;
            }
            return (Money.InternalType)RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, moneyTypeKey, (int)moneyType);
        }
    }
    public int CostTime
    {
        get
        {
            if (avaliableMatches != null && avaliableMatches[currentMatchID] != null &&
                avaliableMatches[currentMatchID].CanBuyTime)
            {
                return avaliableMatches[currentMatchID].CostTime;
            }
            return RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, costTimeKey, costTime);
        }
    }
    public int TimeInSeconds
    {
        get
        {
            if (avaliableMatches != null && avaliableMatches[currentMatchID] != null &&
                avaliableMatches[currentMatchID].CanBuyTime)
            {
                return avaliableMatches[currentMatchID].TimeInSeconds;
            }
            return RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, timeInSecondsKey, timeInSeconds);
        }
    }

    void Awake()
    {
        // GetComponentsInChildren searches this object and all its descendants, skipping inactive
        // ones by default, and fills the list in hierarchy order.
        avaliableMatches = new List<LevelMatch>();
        GetComponentsInChildren<LevelMatch>(avaliableMatches);
    }

    public Color PlayerColor
    {
        get
        {
            return playerColor;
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
            return enemyColor;
        }
        set
        {
            enemyColor = value;
        }
    }
    public bool ContainsMatch(int ID) {

        // Searches the hierarchy again, this time including inactive objects, so it can report
        // matches that avaliableMatches left out.
        LevelMatch[] matches = GetComponentsInChildren<LevelMatch>(true);
        foreach (LevelMatch match in matches) {
            if (match.ID == ID) {
                return true;
            }
        }

        return false;
    }

    public LevelMatch getCurrentMatch() {
        return avaliableMatches[currentMatchID];
    }

    public void selectMatch() {
        foreach (LevelMatch match in avaliableMatches) {
            if (!match.completed) {
                // The match ID is stored and then used as the list index. When every match is
                // complete, the last one is chosen; an empty list has no valid index.
                currentMatchID = match.ID;
                avaliableMatches[currentMatchID].ResetGameConditions();
                return;
            }
        }

        currentMatchID = avaliableMatches.Count - 1;
        avaliableMatches[currentMatchID].ResetGameConditions();
    }

    public void Reset() {
        foreach(LevelMatch match in avaliableMatches) {
            // Sets the level to Normal rather than Locked, and leaves currentMatchID untouched.
            match.completed = false;
        }
        locationType = LocationType.Normal;
    }

    public int GetFirstOpenedMatch(out LevelMatch openedLevelMatch) {

        // Returns a list position, not a match ID. Example: completions [true, true, false] give 2
        // and the third match; all true gives Count - 1 and the last match.
        int index = 0;
        openedLevelMatch = null;
        foreach(LevelMatch match in avaliableMatches) {
            if (!match.completed) {
                openedLevelMatch = match;
                break;
            }
            ++index;
        }

        if (openedLevelMatch == null) {
            index = avaliableMatches.Count - 1;
            openedLevelMatch = avaliableMatches[index];
        }

        return index;
    }

    public LevelMatch GetNextMatch()
    {
        // Returns null when the current match is the last one.
        if (currentMatchID < avaliableMatches.Count - 1)
        {
            return avaliableMatches[currentMatchID + 1];
        }

        return null;
    }

    public int GetMatchesCount() {
        return avaliableMatches.Count;
    }

    public void StoreToRemoteConfiguration()
    {
        // Values written between Begin and End are attributed to this level.
        RemoteConfigurationCore.BeginLevelConfigurator(this);

        StoreValuesToRemoteConfiguration();

        RemoteConfigurationCore.EndLevelConfigurator();
    }

    protected virtual void StoreValuesToRemoteConfiguration()
    {
        RemoteConfigurationCore.StoreMatchConfiguratorValue(canBuyTimeKey, canBuyTime ? "1" : "0");
        RemoteConfigurationCore.StoreMatchConfiguratorValue(moneyTypeKey, ((int)moneyType).ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(costTimeKey, costTime.ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(timeInSecondsKey, timeInSeconds.ToString());

        // Only direct children are checked, while Awake also collects deeper descendants. Each
        // child match writes its own bracketed section.
        for (int i = 0; i < transform.childCount; ++i)
        {
            LevelMatch levelMatch = transform.GetChild(i).GetComponent<LevelMatch>();
            if (levelMatch == null)
            {
                continue;
            }

            IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = levelMatch as IRemoteConfigurationSeriazable;
            if (iRemoteConfigurationSeriazable == null)
                continue;
            
            iRemoteConfigurationSeriazable.StoreToRemoteConfiguration();
        }
    }

    public void ReadFromRemoteConfiguration()
    {
        // Each lookup returns the remote value or falls back to the field, so writing it
        // back keeps the field unchanged when no override exists.
        canBuyTime = RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, canBuyTimeKey, canBuyTime ? 1 : 0) != 0;
        moneyType = (Money.InternalType)RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, moneyTypeKey, (int)moneyType);
        costTime = RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, costTimeKey, costTime);
        timeInSeconds = RemoteConfigurationCore.Instance.GetLevelConfigurationValue(this, timeInSecondsKey, timeInSeconds);
        
        // Each direct child match then applies its own remote values.
        for (int i = 0; i < transform.childCount; ++i)
        {
            LevelMatch levelMatch = transform.GetChild(i).GetComponent<LevelMatch>();
            if (levelMatch == null)
            {
                continue;
            }

            IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = levelMatch as IRemoteConfigurationSeriazable;
            if (iRemoteConfigurationSeriazable == null)
                continue;

            iRemoteConfigurationSeriazable.ReadFromRemoteConfiguration();
        }
    }

    public void SaveLastPlayedMatch()
    {
        // Keeps a reference to the match at currentMatchID, so the reference stays unchanged when
        // selectMatch later moves currentMatchID.
        lastPlayedMatch = avaliableMatches[currentMatchID];
    }
}
