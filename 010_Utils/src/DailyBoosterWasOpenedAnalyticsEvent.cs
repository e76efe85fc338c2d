/// <summary>
/// Sends a Daily_booster_was_opened event with no value once Activate has marked it dirty.
/// </summary>
public class DailyBoosterWasOpenedAnalyticsEvent : AnalyticsEventBase
{
	public DailyBoosterWasOpenedAnalyticsEvent()
	{
	}

	public void Activate()
	{
		SetDirty();
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Daily_booster_was_opened", null);
	}
}
