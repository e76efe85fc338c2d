/// <summary>
/// Sends a Deck_shop_lead event with no value once Activate has marked it dirty.
/// </summary>
public class DeckShopLeadAnalyticsEvent : AnalyticsEventBase
{
	public DeckShopLeadAnalyticsEvent()
	{
	}
	
	public void Activate()
	{
		SetDirty();
	}
	
	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Deck_shop_lead", null);
	}
}
