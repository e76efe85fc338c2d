/*
 * Reports booster purchases from inspector-set data. Purchase start activates the booster tap
 * event with the booster count, price, currency type and caption TID. Success activates the
 * booster purchase event with the same count and a game shop lead event of type Booster.
 */
using UnityEngine;

public class BoosterAnalyticsProductHelper : AnalyticsProductHelperBase
{
    [SerializeField]
    private int boostersCountForEvent;

    [SerializeField]
    private PriceDescriptorInternal boostersPrise;

    [SerializeField]
    private Product boosterId;

    public override void OnPurchaseStarted(string parameter = null)
    {
        var evnt = AnalyticsManager.Instance.GetEvent<BoosterTapAnalyticsEvent>();
        evnt.SetDataAndActivate(boostersCountForEvent, boostersPrise.Price, boostersPrise.InternalMoneyType, boosterId.captionTID);
    }

    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
        var purchEvnt = AnalyticsManager.Instance.GetEvent<BoosterPurchaseAnalyticsEvent>();
        purchEvnt.SetDataAndActivate(boostersCountForEvent);

        // Game shop
        var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.Booster);
    }
}
