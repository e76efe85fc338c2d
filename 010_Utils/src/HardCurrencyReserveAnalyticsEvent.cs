/*
 * Reports the player's hard-currency balance in buckets through the interval base class as a
 * Hard_currency_reserve event. Each of the first four buckets is sent only when its index is
 * higher than any stored so far. Balances of 3000 and above are reported on every
 * SetValueAndActivate call, and balances under 100 match no bucket.
 */
using GameAnalyticsSDK;

public class HardCurrencyReserveAnalyticsEvent : IntervalBasedAnalyticsEvent
{
	private static readonly string keyForProperties = "HARD_CURRENCY_RESERVE_INTERVAL";

	private static readonly IntervalBasedAnalyticsEvent.Interval[] intervals = new IntervalBasedAnalyticsEvent.Interval[]
	{
		new IntervalBasedAnalyticsEvent.Interval(100, 199),
		new IntervalBasedAnalyticsEvent.Interval(200, 499),
		new IntervalBasedAnalyticsEvent.Interval(500, 1399),
		new IntervalBasedAnalyticsEvent.Interval(1400, 2999),
		new IntervalBasedAnalyticsEvent.Interval(3000, float.PositiveInfinity, false),

	};
	
	public HardCurrencyReserveAnalyticsEvent()
		: base(keyForProperties, intervals)
	{
	}

	public void SetValueAndActivate(int count)
	{
		SetIndicator(count);
	}

	protected override void Send()
	{
		Interval currentInterval = GetCurrentInterval();
		// A balance of 650 gives Count_500_1399, and a balance of 5000 gives Count_3000_more.
		string value = "Count_" + ((int)currentInterval.Min).ToString() + "_";

		if (currentInterval.Max == float.PositiveInfinity)
		{
			value += "more";
		}
		else
		{
			value += ((int)currentInterval.Max).ToString();
		}
		AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Hard_currency_reserve", value);
	}
}
