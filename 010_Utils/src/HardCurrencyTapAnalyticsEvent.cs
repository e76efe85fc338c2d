/*
 * Records a hard-currency pack tap. On Send it reports the pack number through the HCSDK provider
 * and logs the amount in GameAnalytics as a resource source for the given currency and product ID.
 */
using GameAnalyticsSDK;

public class HardCurrencyTapAnalyticsEvent : AnalyticsEventBase
{
	private int count;
	private int amount;
	private string currency;
	private string productId;

	public HardCurrencyTapAnalyticsEvent()
	{
	}

	public void SetDataAndActivate(int count, int amount, string currency, string productId)
	{
		SetDirty();
		this.count = count;
		this.amount = amount;
		this.currency = currency;
		this.productId = productId;
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Hard_currency_tap", "Pack=" + count.ToString());

		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, currency, amount, "RealMoneyPurchaise", productId);
	}
}
