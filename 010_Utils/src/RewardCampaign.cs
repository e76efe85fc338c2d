using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardCampaign : RewardBase
{
    public LevelSequenceDescriptor campaign;

    /// <summary>
    /// Acts only once: after the first call the campaign is unlocked, so later calls do nothing.
    /// </summary>
    public override void Apply()
    {
        if(campaign != null && campaign.isLocked == true)
        { 
			campaign.isLocked = false;
			HCPlayerProfileCompain profileCompains = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
			profileCompains.UnlockCampaign(campaign.name);
			
            HCPlayerProfileLocalProperties profileRes = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
            if (profileRes != null)
            {
                // Sets a flag the user interface can read to announce the newly unlocked campaign.
                profileRes.SetProperty("NewCampaignUnlocked", true);
            }
        }
    }

    /// <summary>
    /// !Attention: Use this method instead of Awake to
    /// avoid a fiasco when different programmers write
    /// their own Awake methods and to avoid a situation
    /// when Awake is not called at all!
    /// </summary>
    public void Reset()
    {
        this.description = "LEVEL_REWARD_CAMPAIGN";
    }

    public override bool OnGui()
    {
        return false;
    }

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        // Throws if no campaign is assigned.
        tokens [0] = this.campaign.campaignName;

        return tokens;
    }
}
