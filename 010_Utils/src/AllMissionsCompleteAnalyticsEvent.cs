/// <summary>
/// Reports that every match of the active campaign has been completed, at most once per sequence
/// campaign and once for the ladders. GrabDataAndTryToActivate inspects the active campaign and
/// records in isLadder and campaignId which kind it is. It marks the event dirty only when all
/// matches are done and the matching profile flag is still unset. The base Update later calls Send,
/// which reads those same fields, posts to the HCSDK provider and GameAnalytics, and sets the flag
/// so later grabs stay silent.
/// </summary>
public class AllMissionsCompleteAnalyticsEvent : AnalyticsEventBase 
{
    private bool isLadder;
    private string campaignId;


    private static readonly string campaignEventKeyPrefix = "ALL_MISSIONS_COMPLETE_EVENT_";
    private static readonly string laddersEventKey = "ALL_LADDERS_COMPLETE_EVENT";


    public void GrabDataAndTryToActivate()
    {
        var currentCampaign = CampaignsController.Instance.getActiveCampaign();
        var campaign = currentCampaign as CampaignSequenceDescriptor;
        // The active campaign is tried as both descriptor types; if it is neither, no field
        // changes and nothing is activated.
        var ladder = currentCampaign as ChallengeLedderDescriptor;

        if (campaign != null)
        {
            isLadder = false;
            campaignId = campaign.campaignName;

            if (CheckIfCampaignCompleted(campaignId) && !CheckIfCampaignReported(campaignId))
            {
                SetDirty();
            }
        }
        else if (ladder != null)
        {
            isLadder = true;

            // All ladders share the single laddersEventKey flag, so completing them is reported
            // once for the whole profile.
            if (CheckAreLaddersCompleted() && !CheckIfEventTracked(laddersEventKey))
            {
                SetDirty();
            }
        }
    }

    private bool CheckIfCampaignCompleted(string campaignId)
    {
        // Starts true and is ANDed with each match, so a campaign with no levels or matches counts
        // as completed, while matches flagged true, false, true give false.
        var isCompleted = true;

        var campaignIdx = CampaignsController.Instance.GetCampaignIndexByName(campaignId);
        var campaignDescr = CampaignsController.Instance.GetCampaignByIndex(campaignIdx);

        foreach (var level in campaignDescr.levels)
        {
            foreach (var match in level.avaliableMatches)
            {
                isCompleted = isCompleted && match.completed;
            }
        }

        return isCompleted;
    }

    private bool CheckAreLaddersCompleted()
    {
        var isCompleted = true;

        // The ladder campaign is looked up by descriptor type, not taken from the active campaign
        // object.
        var campaignIdx = CampaignsController.Instance.GetCampaignIndexByType<ChallengeLedderDescriptor>();
        var campaignDescr = CampaignsController.Instance.GetCampaignByIndex(campaignIdx);

        foreach (var level in campaignDescr.levels)
        {
            foreach (var match in level.avaliableMatches)
            {
                isCompleted = isCompleted && match.completed;
            }
        }

        return isCompleted;
    }

    private bool CheckIfCampaignReported(string campaignId)
    {
        return CheckIfEventTracked(campaignEventKeyPrefix + campaignId);
    }

    private void SetCampaignAsReported(string campaignId)
    {
        SetEventAsTracked(campaignEventKeyPrefix + campaignId);
    }

    protected override void Send()
    {
        if (isLadder)
        {
            AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("All_ladders_complete", null);
            SetEventAsTracked(laddersEventKey);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AllLaddersComplete");
        }
        else
        {
            // For a campaignId of X the payload is "Campaign=X", and the same text is appended to
            // the GameAnalytics design event name.
            var data = "Campaign=" + campaignId;

            AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("All_missions_complete", data);
            SetCampaignAsReported(campaignId);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AllMissionsComplete: " + data);
        }
    }
}
