/// <summary>
/// Sends a Ladder_start_purchase event with no value once Activate has marked it dirty.
/// </summary>
public class LadderStartPurchaseAnalyticsEvent : AnalyticsEventBase
{
	public LadderStartPurchaseAnalyticsEvent()
	{
	}

	public void Activate()
	{
		SetDirty();
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Ladder_start_purchase", null);
	}
}
