/*
 * Captures which battle is running when time is added and reports it through the HCSDK provider.
 * GrabDataAndActivate reads the active campaign or ladder from CampaignsController and marks the
 * event dirty. Send turns the stored fields into a parameter string.
 */
using UnityEngine;

public class TimeAddAnalyticsEvent : AnalyticsEventBase
{
    private enum BattleType
    {
        Campaign,
        Ladder
    }

    private BattleType battleType;
    private string campaignId, levelId, ladderId, matchId;

    public void GrabDataAndActivate()
    {
        LevelSequenceDescriptor seq = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
        // At most one cast succeeds for a given sequence. If neither does, the earlier field
        // values are kept and still reported.
        CampaignSequenceDescriptor campaign = seq as CampaignSequenceDescriptor;
        ChallengeLedderDescriptor ladder = seq as ChallengeLedderDescriptor;

        if (campaign != null)
        {
            LevelDescriptor level = campaign.getSelectedLevel();
            LevelMatch crearure = level.getCurrentMatch();
            battleType = BattleType.Campaign;
            campaignId = campaign.campaignName;
            levelId = level.name;
            matchId = crearure.ID.ToString();
        }
        else if (ladder != null)
        {
            LevelDescriptor level = ladder.getSelectedLevel();
            LevelMatch crearure = level.getCurrentMatch();
            battleType = BattleType.Ladder;
            ladderId = level.name;
            matchId = crearure.ID.ToString();
        }

        SetDirty();
    }

    protected override void Send()
    {
        string parameters = string.Empty;
        // Example: a ladder battle gives "Type=ladder,Ladder=<level name>,Match=<match id>".
        switch (battleType)
        {
            case BattleType.Campaign:
                parameters += "Type=campaign,Campaign=" + campaignId + ",Level=" + levelId;
                break;
            case BattleType.Ladder:
                parameters += "Type=ladder,Ladder=" + ladderId;
                break;
        }

        // Match is appended for both battle types.
        parameters += ",Match=" + matchId;

        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Time_add", parameters);
    }
}
