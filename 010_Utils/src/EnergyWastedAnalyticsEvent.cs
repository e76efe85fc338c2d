/// <summary>
/// Keeps a saved count of energy-wasted occurrences and reports it in buckets through the interval
/// base class. Each Activate increments and saves the count and then passes it as the indicator.
/// Buckets 1, 5 and 10 are reported at most once. From 30 upward, every occurrence is reported.
/// </summary>
public class EnergyWastedAnalyticsEvent : IntervalBasedAnalyticsEvent
{
	private static readonly string keyForProperties = "ENERGY_WASTED_INTERVAL";

	private static readonly IntervalBasedAnalyticsEvent.Interval[] intervals = new IntervalBasedAnalyticsEvent.Interval[]
	{
		new IntervalBasedAnalyticsEvent.Interval(1, 1),
		new IntervalBasedAnalyticsEvent.Interval(5, 5),
		new IntervalBasedAnalyticsEvent.Interval(10, 10),
		new IntervalBasedAnalyticsEvent.Interval(30, float.PositiveInfinity, false),
	};

	private static readonly string eventKey = "ENERGY_WASTED_EVENT";
	private int count;
	
	public EnergyWastedAnalyticsEvent()
	: base(keyForProperties, intervals)
	{
	}

	public override void Init()
	{
		base.Init();
		LoadData();
	}

	public void Activate()
	{
		++count;
		StoreData();
		// Counts that fall between buckets, such as 3, match no interval and leave the event
		// clean.
		SetIndicator(count);
	}

	protected override void Send()
	{
		Interval currentInterval = GetCurrentInterval();
		// Only the bucket minimum is sent: a count of 5 gives Count5, and a count of 42 gives
		// Count30more.
		string value = "Count" + ((int)currentInterval.Min).ToString();
		if (currentInterval.Max == float.PositiveInfinity)
		{
			value += "more";
		}
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Energy_wasted", value);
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
	}
}
