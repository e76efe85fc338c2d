/*
 * Reports max energy purchases. Start activates the tap event with the price's currency type name,
 * the price and the product caption TID; success activates the purchase event with no data.
 */
using UnityEngine;

public class MaxEnergyAnalyticsProductHelper : AnalyticsProductHelperBase {

    [SerializeField]
    private PriceDescriptorInternal Price;

    [SerializeField]
    private Product ProductId;

    public override void OnPurchaseStarted(string parameter = null)
    {
        var evnt = AnalyticsManager.Instance.GetEvent<MaxEnergyTapAnalyticsEvent>();
        evnt.Activate(Price.InternalMoneyType.ToString(), Price.Price, ProductId.captionTID);
    }

    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
        var purchEvnt = AnalyticsManager.Instance.GetEvent<MaxEnergyPurchaseAnalyticsEvent>();
        purchEvnt.Activate();
    }
}
