/*
 * Builds the event name for the player's answer to a rating prompt shown after a mission, from how
 * many times the prompt has been shown and which answer was chosen, and sends it with the mission
 * name.
 */
namespace Utils.Analytics.Events
{
	public class RateAfterMissionAnalyticsEvent : AnalyticsEventBase
	{
		private const string RATE_EVENT_KEY = "rateme_";
		private const string RATE_SECOND_FIFTH_KEY = "second_fifth";
		private const string RATE_MORE_KEY = "more";
		
		private const string RATE_YES_MISSION = "_yes_mission";
		private const string RATE_LATER_MISSION = "_later_mission";
		private const string RATE_NEVER_MISSION = "_never_mission";
		
		private string eventName;
		private string missionName;
		
		public RateAfterMissionAnalyticsEvent()
		{
		}
		
		public void SetDataAndActivate(Utils.Rate.RateMissionAnalyticsData data)
		{
			eventName = RATE_EVENT_KEY;
			// The show count sets the middle part. A count of 1 or less adds nothing, 2 to 5 adds
			// second_fifth, and 6 or more adds more. For example, a third showing answered Later
			// gives rateme_second_fifth_later_mission.
			if (data.ShowCount > 1 && data.ShowCount < 6)
			{
				eventName += RATE_SECOND_FIFTH_KEY;
			}
			else if (data.ShowCount > 5)
			{
				eventName += RATE_MORE_KEY;
			}
			
			// A state other than these three leaves the name without an answer suffix.
			switch (data.State)
			{
			case Utils.Rate.RateState.Rate:	eventName += RATE_YES_MISSION;		break;
			case Utils.Rate.RateState.Later:eventName += RATE_LATER_MISSION;	break;
			case Utils.Rate.RateState.Never:eventName += RATE_NEVER_MISSION;	break;
			}
			missionName = data.MissionName;
			SetDirty();
		}
		
		protected override void Send()
		{
			AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent(eventName, "ID=" + missionName);
		}	
	}
}
