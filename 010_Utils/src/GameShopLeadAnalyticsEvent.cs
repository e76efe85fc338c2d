/*
 * Reports which battle was in progress as a Game_shop_lead event. GrabData reads the active
 * campaign or ladder, its selected level and its current match. Activate marks the event dirty
 * only once GrabData has captured one of the two, so GrabData must run first.
 */
using UnityEngine;

public class GameShopLeadAnalyticsEvent : AnalyticsEventBase
{
	private enum BattleType
	{
		Campaign,
		Ladder
	}
	
	private bool isDataSet;
	
	private BattleType battleType;
	private string campaignId;
	private string levelId;
	private string ladderId;
	private string matchId;

	public GameShopLeadAnalyticsEvent()
	{
	}

	public void GrabData()
	{
		LevelSequenceDescriptor campaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
		CampaignSequenceDescriptor campaignDesc = campaign as CampaignSequenceDescriptor;
		// The active sequence is checked against both descriptor types; if it is neither, nothing
		// is captured and any earlier values remain.
		ChallengeLedderDescriptor ladderDesc = campaign as ChallengeLedderDescriptor;
		
		if (campaignDesc != null)
		{
			LevelDescriptor levelDesc = campaignDesc.getSelectedLevel();
			LevelMatch match = levelDesc.getCurrentMatch();
			
			isDataSet = true;
			
			battleType = BattleType.Campaign;
			campaignId = campaignDesc.campaignName;
			levelId = levelDesc.name;
			matchId = match.ID.ToString();
		}
		else if (ladderDesc != null)
		{
			LevelDescriptor levelDesc = ladderDesc.getSelectedLevel();
			LevelMatch match = levelDesc.getCurrentMatch();
			
			isDataSet = true;
			
			battleType = BattleType.Ladder;
			ladderId = levelDesc.name;
			matchId = match.ID.ToString();
		}
	}

	public void Activate()
	{
		if (isDataSet)
		{
			SetDirty();
		}
	}
	
	protected override void Send()
	{
		string value = string.Empty;
		
		switch (battleType)
		{
			case BattleType.Campaign:
				value += "Type=campaign,Campaign=" + campaignId + ",Level=" + levelId;
				break;
			case BattleType.Ladder:
				value += "Type=ladder,Ladder=" + ladderId;
				break;
		}
	
		// The match ID is appended for both battle types, for example
		// Type=ladder,Ladder=L1,Match=3.
		value += ",Match=" + matchId;
		
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Game_shop_lead", value);
	}
}
