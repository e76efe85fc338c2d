/// <summary>
/// Send marks eventKey as tracked after sending Button_News, and Activate sets the event dirty only
/// while that key is not yet tracked.
/// </summary>
public class NewsButtonAnalyticsEvent : AnalyticsEventBase
{
	public NewsButtonAnalyticsEvent()
	{
	}

	private static readonly string eventKey = "NEWS_BUTTON_EVENT";

	public void Activate()
	{
		if (!CheckIfEventTracked(eventKey))
		{
			SetDirty();
		}
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Button_News", null);
		SetEventAsTracked(eventKey);
	}
}
