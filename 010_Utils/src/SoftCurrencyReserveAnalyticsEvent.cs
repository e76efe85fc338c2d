/// <summary>
/// Sorts a soft currency amount into intervals: SetValueAndActivate passes the amount to
/// SetIndicator. Send reports the current interval as Soft_currency_reserve through the HCSDK
/// provider. The (1000, 1499) interval gives "Count_1000_1499", and the open top interval gives
/// "Count_5000_more".
/// </summary>
public class SoftCurrencyReserveAnalyticsEvent : IntervalBasedAnalyticsEvent
{
    private static readonly string keyForProperties = "SOFT_CURRENCY_RESERVE_INTERVAL";

    private static readonly Interval[] intervals = new[]
    {
		new Interval(750, 999),
		new Interval(1000, 1499),
		new Interval(1500, 1999),
		new Interval(2000, 4999),
		new Interval(5000, float.PositiveInfinity, false)
	};

    public SoftCurrencyReserveAnalyticsEvent()
        : base(keyForProperties, intervals)
    {
    }

    public void SetValueAndActivate(int count)
    {
        SetIndicator(count);
    }

    protected override void Send()
    {
        Interval interval = GetCurrentInterval();
        string parameter = "Count_" + ((int)interval.Min).ToString() + "_";
        if (interval.Max == float.PositiveInfinity)
        {
            parameter += "more";
        }
        else
        {
            parameter += ((int)interval.Max).ToString();
        }
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Soft_currency_reserve", parameter);
    }
}
