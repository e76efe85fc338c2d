/*
 * One match inside a level. In Awake it gathers game conditions and win and lose rewards from
 * child objects named "Game conditions", "Rewards win" and "Rewards lose", which the rest of the
 * class applies, resets and serializes. Cost, time purchase, waves ID and configurator preset are
 * read through RemoteConfigurationCore with the serialized field as the default. WaveLimitationID
 * and EndLevelScenario come straight from their fields. Storing writes the fields and then each
 * section's components inside Begin/End brackets, and reading copies the resolved values back into
 * the fields before asking the same components to read theirs. Matches sort in ascending ID order.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMatch : MonoBehaviour, System.IComparable<LevelMatch>, IRemoteConfigurationSeriazable {
    /// <summary>
    /// Remote configuration keys; the time-purchase ones share their strings with LevelDescriptor's
    /// level keys.
    /// </summary>
    private static string costKey = "Cost";
    private static string canBuyTimeKey = "OverrideCanBuyTime";
    private static string moneyTypeKey = "MoneyType";
    private static string costTimeKey = "CostTime";
    private static string timeInSecondsKey = "TimeInSeconds";
    private static string wavesIDKey = "WavesId";
    private static string configuretorPresetKey = "ConfiguretorPreset";

    [HideInInspector]
    public int ID = 1;
    [HideInInspector]
    [SerializeField]
    private string wavesID = "test_level";
    public HCString AISettings;
    [HideInInspector]
    [SerializeField]
    private string waveLimitationID = "default_limitation";
    [SerializeField]
    private int cost = 0;
    [HideInInspector]
    public List<GCBase> locationConditions;
    [HideInInspector]
    public List<RewardBase> rewards;
    [HideInInspector]
    public List<RewardBase> loseRewards;
    bool includePrevious = false;
    /// <summary>
    /// Set by Complete, cleared by LevelDescriptor.Reset, and restored from the profile when a
    /// campaign loads.
    /// </summary>
    [HideInInspector]
    public bool completed = false;

    [HideInInspector]
    [SerializeField]
    private bool canBuyTime = false;
    [HideInInspector]
    [SerializeField]
    private Money.InternalType moneyType = (Money.InternalType)(-1);
    [HideInInspector]
    [SerializeField]
    private int costTime = 0;
    [SerializeField]
    [HideInInspector]
    private int timeInSeconds = 0;
    [SerializeField]
    [HideInInspector]
    private string configuretorPreset = "default";

    [SerializeField]
    [HideInInspector]
    private string endLevelScenario = string.Empty;

    public int Cost
    {
        get
        {
            // Each remote-backed getter queries the remote configuration on every access, passing
            // the serialized field as the fallback.
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, costKey, cost);
        }
    }
    public bool CanBuyTime
    {
        get
        {
            // Stored as 1 or 0; any non-zero remote value reads as true.
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, canBuyTimeKey, canBuyTime ? 1 : 0) != 0;
        }
    }
    public Money.InternalType MoneyType
    {
        get
        {
            return (Money.InternalType)RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, moneyTypeKey, (int)moneyType);
        }
    }
    public int CostTime
    {
        get
        {
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, costTimeKey, costTime);
        }
    }
    public int TimeInSeconds
    {
        get
        {
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, timeInSecondsKey, timeInSeconds);
        }
    }
    public string WavesID
    {
        get
        {
            // Unlike the numeric getters, the string lookups pass an extra true argument.
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, wavesIDKey, wavesID, true);
        }
    }
    public string WaveLimitationID
    {
        get
        {
            return waveLimitationID;
        }
    }
    public string ConfiguretorPreset
    {
        get
        {
            return RemoteConfigurationCore.Instance.GetMatchConfigurationValue(this, configuretorPresetKey, configuretorPreset, true);
        }
    }
    public string EndLevelScenario
    {
        get
        {
            return endLevelScenario;
        }
    }
    /// <summary>
    /// Builds the copy with new on a MonoBehaviour; the constructor creates the condition and
    /// reward lists before copying into them.
    /// </summary>
    public LevelMatch Dublicate(int new_id) {
        LevelMatch copy   = new LevelMatch(this);
        copy.ID = new_id;
        return copy;
    }

    public LevelMatch(LevelMatch source) {
        // Fields not assigned here, such as wavesID, the time-purchase values and loseRewards,
        // keep their declared initial values; loseRewards has none, so it stays null.
        includePrevious = source.includePrevious;
        cost = source.cost;
        locationConditions = new List<GCBase>();
        rewards = new List<RewardBase>();
        // The new lists hold the same condition and reward objects as the source, so the
        // components themselves are shared. The source's lists must already exist, as they do
        // after its Awake.
        foreach (GCBase con in source.locationConditions) {
            locationConditions.Add(con);
        }

        foreach (RewardBase con in source.rewards) {
            rewards.Add(con);
        }

        completed = false;
    }

    void Awake() {
        locationConditions = new List<GCBase>();
        // Transform.Find with a plain name looks only at direct children. A missing section leaves
        // its list empty rather than null, so later loops never meet a null list.
        Transform ns = transform.Find("Game conditions");
        if (ns != null) {
            // GetComponents fills the list with the components on the section object only, not on
            // its children.
            ns.GetComponents<GCBase>(locationConditions);
        }

        rewards = new List<RewardBase>();
        ns = transform.Find("Rewards win");
        if (ns != null) {
            ns.GetComponents<RewardBase>(rewards);
        }

        loseRewards = new List<RewardBase>();
        ns = transform.Find("Rewards lose");
        if (ns != null) {
            ns.GetComponents<RewardBase>(loseRewards);
        }
    }

    public void ApplyRewards() {
        foreach (RewardBase reward in rewards) {
            reward.Apply();
        }
    }

    public void ApplyRewards(System.Type[] exceptList)
    {
        foreach (RewardBase reward in rewards)
        {
            // Exclusion matches the exact runtime type, so a subclass of an excluded type is still
            // applied. Example: with {RewardBooster}, a RewardBooster is skipped and every other
            // reward is applied.
            if (System.Array.IndexOf(exceptList, reward.GetType()) < 0)
            {
                reward.Apply();
            }
        }
    }

    public void ApplyLoseRewards() {
        foreach (RewardBase reward in loseRewards) {
            reward.Apply();
        }
    }

    public void Complete() {
        completed = true;
    }

    public void ResetGameConditions() {
        // LevelDescriptor.selectMatch calls this when it picks the match, so its conditions start
        // from their reset values.
        foreach (GCBase gameCondition in locationConditions) {
            gameCondition.ResetValue();
        }
    }

    public int CompareTo(LevelMatch comparePart)
    {
        // Ascending by ID: with IDs 2 and 5, 2 sorts first; equal IDs compare as 0.
        if (comparePart.ID > this.ID)
            return -1;
        else if (comparePart.ID < this.ID)
            return 1;
        return 0;
    }

    public void StoreToRemoteConfiguration()
    {
        // The Begin/End bracket attributes every value and section written in between to this
        // match.
        RemoteConfigurationCore.BeginMatchConfigurator(this);

        StoreValuesToRemoteConfiguration();

        RemoteConfigurationCore.EndMatchCofigurator();
    }
    
    protected virtual void StoreValuesToRemoteConfiguration()
    {
        // The serialized fields are written rather than the remote-resolved properties. canBuyTime
        // goes out as "1" or "0", matching how CanBuyTime reads it back.
        RemoteConfigurationCore.StoreMatchConfiguratorValue(costKey, cost.ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(canBuyTimeKey, canBuyTime? "1": "0");
        RemoteConfigurationCore.StoreMatchConfiguratorValue(moneyTypeKey, ((int)moneyType).ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(costTimeKey, costTime.ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(timeInSecondsKey, timeInSeconds.ToString());
        RemoteConfigurationCore.StoreMatchConfiguratorValue(wavesIDKey, wavesID);
        RemoteConfigurationCore.StoreMatchConfiguratorValue(configuretorPresetKey, configuretorPreset);

        // Win and lose conditions share the Game conditions object but are written into two
        // separate sections, flagged true and false. Each section is closed before the next one
        // opens.
        GameObject gameConditionsSection = GameObjectUtils.FindInChildren(gameObject, "Game conditions", true);
        if (gameConditionsSection != null)
        {
            RemoteConfigurationCore.BeginMatchConditionsSection(gameConditionsSection, true);

            // GetComponents returns only components on the section object itself; any that don't
            // implement IRemoteConfigurationSeriazable are skipped.
            GCWinBase[] gcWinComponents = gameConditionsSection.GetComponents<GCWinBase>();
            foreach (GCWinBase component in gcWinComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.StoreToRemoteConfiguration();
            }

            RemoteConfigurationCore.EndMatchConditionsSection();

            RemoteConfigurationCore.BeginMatchConditionsSection(gameConditionsSection, false);

            GCLoseBase[] gcLoseComponents = gameConditionsSection.GetComponents<GCLoseBase>();
            foreach (GCLoseBase component in gcLoseComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.StoreToRemoteConfiguration();
            }

            RemoteConfigurationCore.EndMatchConditionsSection();
        }

        // Win and lose rewards live on separate objects, so each gets its own rewards section.
        GameObject rewardsWinSection = GameObjectUtils.FindInChildren(gameObject, "Rewards win", true);
        if (rewardsWinSection != null)
        {
            RemoteConfigurationCore.BeginMatchRewardsSection(rewardsWinSection);

            RewardBase[] rewardWinComponents = rewardsWinSection.GetComponents<RewardBase>();
            foreach (RewardBase component in rewardWinComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.StoreToRemoteConfiguration();
            }

            RemoteConfigurationCore.EndMatchRewardsSection();
        }

        GameObject rewardsLoseSection = GameObjectUtils.FindInChildren(gameObject, "Rewards lose", true);
        if (rewardsLoseSection != null)
        {
            RemoteConfigurationCore.BeginMatchRewardsSection(rewardsLoseSection);

            RewardBase[] rewardLoseComponents = rewardsLoseSection.GetComponents<RewardBase>();
            foreach (RewardBase component in rewardLoseComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.StoreToRemoteConfiguration();
            }

            RemoteConfigurationCore.EndMatchRewardsSection();
        }
    }

    public void ReadFromRemoteConfiguration()
    {
        // Each property yields the remote value or falls back to the field, so these assignments
        // bake any remote override into the fields and leave them unchanged when there is none.
        // Later property reads still query the remote configuration.
        cost = Cost;
        canBuyTime = CanBuyTime;
        moneyType = MoneyType;
        costTime = CostTime;
        timeInSeconds = TimeInSeconds;
        wavesID = WavesID;
        configuretorPreset = ConfiguretorPreset;

        // Reading walks the same sections and component lists as storing, but without any
        // Begin/End section calls around them.
        GameObject gameConditionsSection = GameObjectUtils.FindInChildren(gameObject, "Game conditions", true);
        if (gameConditionsSection != null)
        {
            GCWinBase[] gcWinComponents = gameConditionsSection.GetComponents<GCWinBase>();
            foreach (GCWinBase component in gcWinComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.ReadFromRemoteConfiguration();
            }

            GCLoseBase[] gcLoseComponents = gameConditionsSection.GetComponents<GCLoseBase>();
            foreach (GCLoseBase component in gcLoseComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.ReadFromRemoteConfiguration();
            }
        }

        // Rewards are read from both sections in the same order in which they are written.
        GameObject rewardsWinSection = GameObjectUtils.FindInChildren(gameObject, "Rewards win", true);
        if (rewardsWinSection != null)
        {
            RewardBase[] rewardWinComponents = rewardsWinSection.GetComponents<RewardBase>();
            foreach (RewardBase component in rewardWinComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;

                iRemoteConfigurationSeriazable.ReadFromRemoteConfiguration();
            }
        }

        GameObject rewardsLoseSection = GameObjectUtils.FindInChildren(gameObject, "Rewards lose", true);
        if (rewardsLoseSection != null)
        {
            RewardBase[] rewardLoseComponents = rewardsLoseSection.GetComponents<RewardBase>();
            foreach (RewardBase component in rewardLoseComponents)
            {
                IRemoteConfigurationSeriazable iRemoteConfigurationSeriazable = component as IRemoteConfigurationSeriazable;
                if (iRemoteConfigurationSeriazable == null)
                    continue;
                
                iRemoteConfigurationSeriazable.ReadFromRemoteConfiguration();
            }
        }
    }
}
