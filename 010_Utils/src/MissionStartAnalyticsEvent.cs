/*
 * Activate marks the event dirty only when the key is not yet tracked and the active campaign is
 * Campaign_Eurasia_Final with Level04 selected. Send passes nothing to a provider; it only marks
 * the key as tracked.
 */
using UnityEngine;

public class MissionStartAnalyticsEvent : AnalyticsEventBase
{
	public MissionStartAnalyticsEvent()
	{
	}

	private static readonly string eventKey = "MISSION_4_START_EVENT";

	public void Activate()
	{
		if (!CheckIfEventTracked(eventKey))
		{
			string levelId = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().getSelectedLevel().name;
			string campaignId = SingletonMonoBehaviour<CampaignsController>.Instance.getActiveCampaign().name;
			
			if ((campaignId == "Campaign_Eurasia_Final") && (levelId == "Level04"))
			{
				SetDirty();
			}
		}
	}
	
	protected override void Send()
	{
		SetEventAsTracked(eventKey);
	}
}
