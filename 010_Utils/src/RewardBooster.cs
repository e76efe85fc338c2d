using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardBooster : RewardBase, IRemoteConfigurationSeriazable
{
    [SerializeField]
    private int count = 0;

    private static string countKey = "Count";

    /// <summary>
    /// The remote match-reward value wins over the inspector count.
    /// </summary>
    public int Count
    {
        get {
            return RemoteConfigurationCore.Instance.GetMatchRewardConfigurationValue
            (this, countKey, count);
        }
    }

    public override void Apply()
    {
        // There is no null check, unlike the money rewards, so the booster component must exist on
        // the profile.
        HCPlayerprofileBooster profileBoosters = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerprofileBooster>();
		// Grants the serialized count, so remote overrides apply only after
		// ReadFromRemoteConfiguration.
		profileBoosters.TakeBooster("standart_booster", count);
    }

    /// <summary>
    /// !Attention: Use this method instead of Awake to
    /// avoid a fiasco when different programmers write
    /// their own Awake methods and to avoid a situation
    /// when Awake is not called at all!
    /// </summary>
    public void Reset()
    {
        this.description = "LEVEL_REWARD_BOOSTER";
    }

    public override bool OnGui()
    {
        return false;
    }

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.Count;

        return tokens;
    }

    public void StoreToRemoteConfiguration()
    {
        RemoteConfigurationCore.BeginMatchRewardConfigurator (this);
        base.StoreToRemoteConfiguration ();

        RemoteConfigurationCore.StoreMatchRewardConfiguratorValue (countKey, count.ToString ());
        RemoteConfigurationCore.EndMatchRewardConfigurator ();
    }

    public void ReadFromRemoteConfiguration()
    {
        this.count = this.Count;
        // for rewardBase.
        base.ReadFromRemoteConfiguration ();
    }
}
