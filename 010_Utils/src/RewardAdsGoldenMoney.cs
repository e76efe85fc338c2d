using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardAdsGoldenMoney : RewardBase, IRemoteConfigurationSeriazable
{
    [SerializeField]
    private int amount = 0;

    private static string amountKey = "Amount";

    /// <summary>
    /// The remote ad-reward setting is used when present, and the inspector value otherwise.
    /// </summary>
    public int Amount
    {
        get {
            return RemoteConfigurationCore.Instance.GetAdRewardConfigurationValue
            (this, amountKey, amount);
        }
    }
    
    public override void Apply()
    {
		// Apply grants the serialized field, not Amount, so a remote override only counts after
		// ReadFromRemoteConfiguration has copied it in.
		var profileMoney = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileMoney>();
        if (profileMoney != null)
            profileMoney.ChangeMoney(Money.InternalType.Skulls, amount);
    }

    /// <summary>
    /// !Attention: Use this method instead of Awake to
    /// avoid a fiasco when different programmers write
    /// their own Awake methods and to avoid a situation
    /// when Awake is not called at all!
    /// </summary>
    public void Reset()
    {
        this.description = "LEVEL_REWARD_MONEY";
    }

    public override bool OnGui()
    {
        return false;
    }

    /// <summary>
    /// The token array fills the localized description string; here it holds the single amount.
    /// </summary>
    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.Amount;

        return tokens;
    }

    /// <summary>
    /// The base values must be stored between Begin and End so they land in the same ad-reward
    /// entry.
    /// </summary>
    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginAdRewardConfigurator (this);
        base.StoreToRemoteConfiguration ();

        RemoteConfigurationCore.StoreAdRewardConfiguratorValue (amountKey,amount.ToString ());
        RemoteConfigurationCore.EndAdRewardConfigurator ();
    }

    public void ReadFromRemoteConfiguration()
    {
        // The override is copied into the field before the base class reads its own settings.
        this.amount = this.Amount;
        // for rewardBase
        base.ReadFromRemoteConfiguration ();
    }
}
