/*
 * Reports soft currency pack purchases from inspector-set data. Purchase start activates the tap
 * event; success activates the purchase event and a SoftCurrency game shop lead event.
 */
using UnityEngine;

public class SoftCurrencyAnalyticsProductHelper : AnalyticsProductHelperBase
{
    [SerializeField]
    private int packIdForEvent;

    [SerializeField]
    private ProductPurchaseProcessorMoney packAmount;

    [SerializeField]
    private PriceDescriptorInternal pack;

    [SerializeField]
    private Product packId;

    [SerializeField]
    public override void OnPurchaseStarted(string parameter = null)
    {
        var evnt = AnalyticsManager.Instance.GetEvent<SoftCurrencyTapAnalyticsEvent>();
        // Amount comes from the purchase processor, price and currency type come from the price
        // descriptor, and the name comes from packId's caption TID.
        if (packAmount != null && pack != null)
        {
            evnt.SetDataAndActivate(packIdForEvent, packAmount.Amount, pack.Price, pack.InternalMoneyType.ToString(), packId.captionTID);
        }
    }

    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
        var purchEvnt = AnalyticsManager.Instance.GetEvent<SoftCurrencyPurchaseAnalyticsEvent>();
        // packIdForEvent is the inspector number, not the packId product.
        purchEvnt.SetDataAndActivate(packIdForEvent);

        var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.SoftCurrency);
    }
}
