/// <summary>
/// Sends Hard_currency_purchase with the pack number given to SetDataAndActivate, formatted like
/// Pack=3.
/// </summary>
public class HardCurrencyPurchaseAnalyticsEvent : AnalyticsEventBase
{
	private int count;

	public HardCurrencyPurchaseAnalyticsEvent()
	{
	}

	public void SetDataAndActivate(int count)
	{
		SetDirty();
		this.count = count;
	}

	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Hard_currency_purchase", "Pack=" + count.ToString());
	}
}
