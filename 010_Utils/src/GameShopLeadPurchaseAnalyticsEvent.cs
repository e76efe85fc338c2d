/*
 * Reports the battle in progress together with what was bought, as a Game_shop_lead event whose
 * value ends with the purchase kind. GrabData captures the active campaign or ladder level and its
 * current match. Activate stores the purchase kind and marks the event dirty only when GrabData
 * has already captured a battle; otherwise the call is dropped.
 */
using UnityEngine;

public class GameShopLeadPurchaseAnalyticsEvent : AnalyticsEventBase
{
	public enum PurchaseType
	{
		HardCurrency,
		SoftCurrency,
		Booster,
		SpecialOffer
	}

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

	private PurchaseType purchaseType;

	public GameShopLeadPurchaseAnalyticsEvent()
	{
	}

	public void GrabData()
	{
		LevelSequenceDescriptor campaign = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign();
		CampaignSequenceDescriptor campaignDesc = campaign as CampaignSequenceDescriptor;
		// A sequence of neither type leaves isDataSet and the stored fields as they were.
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
	
	public void Activate(PurchaseType purchaseType)
	{
		if (isDataSet)
		{
			// The purchase kind is stored only when the event will fire; otherwise the previous
			// kind stays.
			this.purchaseType = purchaseType;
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
		
		value += ",Match=" + matchId;
		
		// Each purchase kind adds one suffix, so a booster bought during a campaign gives
		// Type=campaign,Campaign=C,Level=L,Match=2,Booster.
		switch (purchaseType)
		{
			case PurchaseType.HardCurrency:
				value += ",HardCurrency";
				break;
			case PurchaseType.SoftCurrency:
				value += ",SoftCurrency";
				break;
			case PurchaseType.Booster:
				value += ",Booster";
				break;
			case PurchaseType.SpecialOffer:
				value += ",SpecialOffer";
				break;
		}
		
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Game_shop_lead", value);
	}
}
