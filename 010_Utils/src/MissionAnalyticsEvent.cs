/// <summary>
/// Reports the start, the failure or retreat, and the completion of a campaign mission or ladder
/// match. GrabDataAndActivate records the event kind and captures the active campaign or ladder
/// with its selected level and current match. It marks the event dirty in every case, even when the
/// sequence is neither type and the fields keep earlier values. Send builds the HCSDK event name
/// from a battle prefix plus a kind suffix, such as Campaign_mission_complete or
/// Ladder_fail_or_retreat, and also sends a matching GameAnalytics progression event.
/// </summary>
public class MissionAnalyticsEvent : AnalyticsEventBase
{
	public enum Type
	{
		Start,
		FailOrRetreat,
		Complete
	}
	
	private enum BattleType
	{
		Campaign,
		Ladder
	}
	
	private Type eventType;

	private BattleType battleType;
	private string campaignId;
	private string levelId;
	private string ladderId;
	private string matchId;

	public MissionAnalyticsEvent()
	{
	}

	public void GrabDataAndActivate(Type eventType)
	{
		this.eventType = eventType;

		LevelSequenceDescriptor campaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
		CampaignSequenceDescriptor campaignDesc = campaign as CampaignSequenceDescriptor;
		ChallengeLedderDescriptor ladderDesc = campaign as ChallengeLedderDescriptor;

		if (campaignDesc != null)
		{
			LevelDescriptor levelDesc = campaignDesc.getSelectedLevel();
			LevelMatch match = levelDesc.getCurrentMatch();
			
			battleType = BattleType.Campaign;
			campaignId = campaignDesc.campaignName;
			levelId = levelDesc.name;
			matchId = match.ID.ToString();
		}
		else if (ladderDesc != null)
		{
			LevelDescriptor levelDesc = ladderDesc.getSelectedLevel();
			LevelMatch match = levelDesc.getCurrentMatch();
			
			battleType = BattleType.Ladder;
			ladderId = levelDesc.name;
			matchId = match.ID.ToString();
		}
		
		SetDirty();
	}

	protected override void Send()
	{
		string eventName = string.Empty;
		string eventValue = string.Empty;
		
		switch (battleType)
		{
			case BattleType.Campaign:
				eventName = "Campaign_mission_";
				// A campaign value looks like Campaign=C1,Level=Level02,Match=1, and a ladder
				// value like ID=L1,Match=4.
				eventValue = "Campaign=" + campaignId + ",Level=" + levelId + ",Match=" + matchId;
				break;
			case BattleType.Ladder:
				eventName = "Ladder_";
				eventValue = "ID=" + ladderId + ",Match=" + matchId;
				break;
		}

		string progression01 = battleType == BattleType.Ladder ? ladderId : campaignId;
		string progression02 = battleType == BattleType.Ladder ? matchId : levelId;

		// Each kind adds one suffix to the name and sends one progression status; FailOrRetreat
		// maps to Fail.
		switch (eventType)
		{
			case Type.Start:
				eventName += "start";
				// For ladder battles the progression ids are the ladder and the match.
				GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, progression01, progression02);
				break;
			case Type.FailOrRetreat:
				eventName += "fail_or_retreat";
				GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, progression01, progression02);
				break;
			case Type.Complete:
				eventName += "complete";
				GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, progression01, progression02);
				break;
		}

		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent(eventName, eventValue);
	}
}
