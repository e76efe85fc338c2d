/// <summary>
/// Send marks eventKey as tracked after sending Library_button, and Activate sets the event dirty
/// only while that key is not yet tracked.
/// </summary>
public class LibraryButtonAnalyticsEvent : AnalyticsEventBase
{

	public LibraryButtonAnalyticsEvent()
	{
	}

	private static readonly string eventKey = "LIBRARY_BUTTON_EVENT";

	public void Activate()
	{
		if (!CheckIfEventTracked(eventKey))
		{
			SetDirty();
		}
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Library_button", null);
		SetEventAsTracked(eventKey);
	}
}
