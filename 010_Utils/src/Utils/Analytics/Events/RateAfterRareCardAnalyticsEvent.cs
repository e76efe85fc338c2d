/*
 * Sends rateme_after_rarecard followed by _yes, _later or _never, according to the answer in the
 * rate data, with no value.
 */
namespace Utils.Analytics.Events
{
	public class RateAfterRareCardAnalyticsEvent : AnalyticsEventBase
	{
		private const string RATE_EVENT_KEY = "rateme_after_rarecard";
		
		private string _eventPostfix;
		
		public RateAfterRareCardAnalyticsEvent()
		{
		}
		
		public void SetDataAndActivate(Utils.Rate.RateAnalyticsData data)
		{
			// Any other state keeps the postfix from the previous call; on the first call that
			// postfix is null, which leaves the bare key.
			switch (data.State)
			{
			case Utils.Rate.RateState.Rate:
				_eventPostfix = "_yes";
				break;
			case Utils.Rate.RateState.Later:
				_eventPostfix = "_later";
				break;
			case Utils.Rate.RateState.Never:
				_eventPostfix = "_never";
				break;
			}
			SetDirty();
		}
		
		protected override void Send()
		{
			AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent(RATE_EVENT_KEY + _eventPostfix, null);
		}	
	}
}
