/*
 * Stores the currency, price and product ID from Activate. On Send it reports Max_energy_tap and
 * logs the price in GameAnalytics as a resource sink under IncreaseMaxEnergy.
 */
using GameAnalyticsSDK;

public class MaxEnergyTapAnalyticsEvent : AnalyticsEventBase
{
	private string currency;
	private int price;
	private string productId;

	public MaxEnergyTapAnalyticsEvent()
	{
	}

	public void Activate(string currency, int price, string productId)
	{
		this.currency = currency;
		this.price = price;
		this.productId = productId;
		SetDirty();
	}
	
	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Max_energy_tap", null);
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, currency, price, "IncreaseMaxEnergy", productId);
	}
}
