using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardGoldenMoney : RewardBase, IRemoteConfigurationSeriazable
{
    [SerializeField]
    private int amount = 0;

    private static string amountKey = "Amount";

    /// <summary>
    /// Same as the ad reward, but it reads the match-reward remote entry.
    /// </summary>
    public int Amount
    {
        get {
            return RemoteConfigurationCore.Instance.GetMatchRewardConfigurationValue
            (this, amountKey, amount);
        }
    }
    
    public override void Apply()
    {
		// Pays the same currency as the ad reward, from the serialized field.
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

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.Amount;

        return tokens;
    }

    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginMatchRewardConfigurator (this);
        base.StoreToRemoteConfiguration ();

        RemoteConfigurationCore.StoreMatchRewardConfiguratorValue (amountKey,amount.ToString ());
        RemoteConfigurationCore.EndMatchRewardConfigurator ();
    }

    public void ReadFromRemoteConfiguration()
    {
        this.amount = this.Amount;
        // for rewardBase
        base.ReadFromRemoteConfiguration ();
    }
}
