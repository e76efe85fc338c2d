/*
 * Data sent with rate analytics events: the player's answer and the show count, plus a mission
 * name for mission triggers.
 */
namespace Utils.Rate
{
	public class RateAnalyticsData
	{
		public RateState State {
			get;
			set;
		}

		public int ShowCount {
			get;
			set;
		}
	}

	public class RateMissionAnalyticsData : RateAnalyticsData
	{
	    public RateMissionAnalyticsData(string missionName)
		{
			MissionName = missionName;
		}

		public string MissionName { get; private set; }
	}
}
