/*
 * Tutorial action that sends one of four tutorial analytics events, chosen in the Inspector. Each
 * event object is fetched from AnalyticsManager by its type.
 */
using UnityEngine;

public class TActionSendAnalyticsEvent : TutorialActionBase
{
	private enum EventType
	{
		TutorialBattle,
		TutorialCards,
		TutorialStartMission,
		TutorialCheckGloblaEnd
	}
	
	[SerializeField] private EventType eventType;
	 
	public override void Execute ()
	{
		// Each enum value maps to a different event class, and the mission-start choice uses the
		// battle-start event. The first three cases activate their event unconditionally.
		switch(eventType)
		{
			case EventType.TutorialBattle:
			{
				TutorialBattleAnalyticsEvent analyticEvent = AnalyticsManager.Instance.GetEvent<TutorialBattleAnalyticsEvent>();
				analyticEvent.Activate();
				break;
			}
			case EventType.TutorialCards:
			{
				TutorialCardsAnalyticsEvent analyticEvent = AnalyticsManager.Instance.GetEvent<TutorialCardsAnalyticsEvent>();
				analyticEvent.Activate();
				break;
			}
			case EventType.TutorialStartMission:
			{
				TutorialBattleStartAnalyticsEvent analyticEvent = AnalyticsManager.Instance.GetEvent<TutorialBattleStartAnalyticsEvent>();
				analyticEvent.Activate();
				break;
			}
			case EventType.TutorialCheckGloblaEnd:
			{
				TutorialGlobalEndAnalyticsEvent analyticEvent = AnalyticsManager.Instance.GetEvent<TutorialGlobalEndAnalyticsEvent>();
				// This case alone calls CheckAndActivate rather than Activate.
				analyticEvent.CheckAndActivate();
				break;
			}
		}
	}
}
