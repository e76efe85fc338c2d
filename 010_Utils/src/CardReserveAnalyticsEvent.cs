/// <summary>
/// Reports the total number of cards the player owns as an interval label. GrabValueAndActivate
/// sums GetCardCount over the card library and passes the total to SetIndicator. Send formats
/// whichever interval GetCurrentInterval returns as "Count_min_max", or as "Count_1000_more" for
/// the open-ended one.
/// </summary>
public class CardReserveAnalyticsEvent : IntervalBasedAnalyticsEvent
{
    public CardReserveAnalyticsEvent()
        : base(keyForProperties, intervals)
    {
    }


    private static readonly string keyForProperties = "CARD_RESERVE_INTERVAL";
    private static readonly Interval[] intervals = new Interval[]
    {
        new Interval(20, 50, true), 
        new Interval(51, 150, true),
        new Interval(151, 300, true),
        new Interval(301, 500, true),
        new Interval(501, 1000, true),
        new Interval(1000, float.PositiveInfinity, false)
    };


    public void GrabValueAndActivate()
    {
        var profileComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();

        var cards = profileComponent.GetCardLibrary();

        int cardCount = 0;
        foreach (var card in cards)
        {
            cardCount += profileComponent.GetCardCount(card);
        }

        SetIndicator(cardCount);
    }

    protected override void Send()
    {
        Interval interval = GetCurrentInterval();
        // For example, the 151 to 300 interval becomes "Count_151_300".
        string str = "Count_" + (int)interval.Min + "_";
        if (interval.Max == float.PositiveInfinity)
        {
            str += "more";
        }
        else
        {
            str += (int)interval.Max;
        }

        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Card_reserve", str);
    }
}
