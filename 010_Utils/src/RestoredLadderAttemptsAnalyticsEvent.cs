/*
 * Counts restored ladder attempts across sessions and sorts the running total into intervals for
 * analytics. Init loads the count from local profile properties. Each Activate increments it,
 * saves it and passes it to SetIndicator. Send reports the current interval through the HCSDK
 * provider.
 */
using UnityEngine;

public class RestoredLadderAttemptsAnalyticsEvent : IntervalBasedAnalyticsEvent
{
    private string currency;
    private int price;

    private static readonly string keyForProperties = "RESTORED_LADDERS_ATTEMPT_INTERVAL";

    private static readonly Interval[] intervals = new[]
    {
		new Interval(1, 1),
		new Interval(5, 5),
		new Interval(10, 10),
		new Interval(30, float.PositiveInfinity, false)
	};

    private static readonly string eventKey = "RESTORED_LADDERS_ATTEMPT_EVENT";

    private int count;

    public RestoredLadderAttemptsAnalyticsEvent()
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
        // Currency and price must be set before StoreData, which reports them to GameAnalytics.
        this.currency = currency;
        this.price = price;
        count++;
        StoreData();
        SetIndicator(count);
    }

    protected override void Send()
    {
        Interval interval = GetCurrentInterval();
        // Example: the (30, infinity) interval gives "Count30more", and the (5, 5) interval gives
        // "Count5".
        string parameter = "Count" + ((int)interval.Min).ToString();
        if (interval.Max == float.PositiveInfinity)
        {
            parameter += "more";
        }
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Restored_ladder_attempts", parameter);
    }

    private void LoadData()
    {
        HCPlayerProfileLocalProperties localProperties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        count = localProperties.GetProperty(eventKey, 0);
    }

    private void StoreData()
    {
        HCPlayerProfileLocalProperties localProperties = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileLocalProperties>();
        localProperties.SetProperty(eventKey, count);
        // The sink is reported here once per restore.
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, this.currency, this.price, "LedderAttemptsAdded", "Full");
    }
}
