/// <summary>
/// Sends an Incomplete_deck_start event with no value once Activate has marked it dirty.
/// </summary>
public class IncompleteDeckStartAnalyticsEvent : AnalyticsEventBase
{
	public IncompleteDeckStartAnalyticsEvent()
	{
	}
	
	public void Activate()
	{
		SetDirty();
	}
	
	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Incomplete_deck_start", null);
	}
}
