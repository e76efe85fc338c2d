/// <summary>
/// Sends a Max_energy_purchase event with no value once Activate has marked it dirty.
/// </summary>
public class MaxEnergyPurchaseAnalyticsEvent : AnalyticsEventBase
{
	public MaxEnergyPurchaseAnalyticsEvent()
	{
	}
	
	public void Activate()
	{
		SetDirty();
	}
	
	protected override void Send()
	{
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Max_energy_purchase", null);
	}
}
