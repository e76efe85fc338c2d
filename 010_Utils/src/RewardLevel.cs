using UnityEngine;

/// <summary>
/// Represent is a class that is designed 
/// to implement the functionality portion
/// of the system.
/// </summary>
/// <ingroup Rewards
public class RewardLevel : RewardBase
{
    public LevelDescriptor level;

    /// <summary>
    /// Levels already passed are never reset back to Normal.
    /// </summary>
    public override void Apply()
    {
        if (level != null && level.locationType != LocationType.Passed)
        {
            level.locationType = LocationType.Normal;
			HCPlayerProfileCompain profileCompains = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCompain>();
			// The level is unlocked under whichever campaign is active, not under the level's own
			// campaign.
			profileCompains.UnlockLevel(CampaignsController.Instance.getActiveCampaign().name, level.name);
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
        this.description = "LEVEL_REWARD_LEVEL";
    }

    public override bool OnGui()
    {
        return false;
    }

    public override object[] GetTokens()
    {
        object[] tokens = new object[1];
        tokens [0] = this.level.Title;

        return tokens;
    }


}
