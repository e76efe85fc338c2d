/*
 * Reports hard currency pack purchases. Purchase start activates the tap event with pack number,
 * amount, currency type and caption TID. Success activates the purchase event, a HardCurrency game
 * shop lead event and a common purchase event.
 */
using UnityEngine;

public class HardCurrencyAnalyticsProductHelper : AnalyticsProductHelperBase
{
    [SerializeField]
    private int packIdForEvent;

    [SerializeField]
    private ProductPurchaseProcessorMoney money;

    [SerializeField]
    private Product productId;

    public override void OnPurchaseStarted(string parameters = null)
    {
        var evnt = AnalyticsManager.Instance.GetEvent<HardCurrencyTapAnalyticsEvent>();

        // The tap event is always fetched but only activated when a money processor is assigned.
        if (money != null)
        {
            evnt.SetDataAndActivate(packIdForEvent, money.Amount, money.InternalMoneyType.ToString(), productId.captionTID);
        }
    }

    public override void OnPurchaseFinishedSuccessfully(string parameters = null)
    {
        var purchEvnt = AnalyticsManager.Instance.GetEvent<HardCurrencyPurchaseAnalyticsEvent>();
        purchEvnt.SetDataAndActivate(packIdForEvent);

        var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.HardCurrency);

        // The common purchase event uses the Product on this GameObject, not the productId field.
        var product = GetComponent<Product>();
        var commonPurchaseEvnt = AnalyticsManager.Instance.GetEvent<CommonPurchaseAnalyticsEvent>();
        commonPurchaseEvnt.SetDataAndActivate(product);
    }
}
