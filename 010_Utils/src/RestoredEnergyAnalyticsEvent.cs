/*
 * Counts energy restorations in local properties and reports the count in buckets through the
 * interval base class as Restored_energy. Each Activate stores the currency and price, then
 * increments and saves the count before the bucket check. Buckets 1, 5 and 10 are sent once each.
 * From 30 upward, every restoration is reported.
 */
using GameAnalyticsSDK;

public class RestoredEnergyAnalyticsEvent : IntervalBasedAnalyticsEvent
{
	private static readonly string keyForProperties = "RESTORED_ENERGY_INTERVAL";

	private static readonly IntervalBasedAnalyticsEvent.Interval[] intervals = new IntervalBasedAnalyticsEvent.Interval[]
	{
		new IntervalBasedAnalyticsEvent.Interval(1, 1),
		new IntervalBasedAnalyticsEvent.Interval(5, 5),
		new IntervalBasedAnalyticsEvent.Interval(10, 10),
		new IntervalBasedAnalyticsEvent.Interval(30, float.PositiveInfinity, false),
	};
	
	private static readonly string eventKey = "RESTORED_ENERGY_EVENT";
	private string currency;
	private int price;
	private int count;

	public RestoredEnergyAnalyticsEvent()
	: base(keyForProperties, intervals)
	{
	}
	
	public override void Init()
	{
		base.Init();
		LoadData();
	}
	
	public void Activate(string currency, int price)
	{
		this.currency = currency;
		this.price = price;
		++count;
		// StoreData also logs the price in GameAnalytics as a sink, on every call, so currency and
		// price must be assigned before it runs.
		StoreData();
		SetIndicator(count);
	}
	
	protected override void Send()
	{
		Interval currentInterval = GetCurrentInterval();
		// Only the minimum is sent: a count of 10 gives Count10, and a count of 31 gives
		// Count30more.
		string value = "Count" + ((int)currentInterval.Min).ToString();
		if (currentInterval.Max == float.PositiveInfinity)
		{
			value += "more";
		}
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Restored_energy", value);
	}
	
	private void LoadData()
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
		count = properties.GetProperty(eventKey, 0);
	}
	
	private void StoreData()
	{
		HCPlayerProfileLocalProperties properties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
		properties.SetProperty(eventKey, count);
		
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, currency, price, "EnergyAdded", "Full");
	}
}
