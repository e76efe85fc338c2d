/*
 * Reports special offer purchases on success only, since purchase start does nothing. Every event
 * here depends on an Offer component on the same GameObject.
 */
using UnityEngine;

public class OfferAnalyticsProductHelper : AnalyticsProductHelperBase
{
    [SerializeField]
    private OfferContentsGenerator scullCount;

    public override void OnPurchaseStarted(string parameter = null)
    {
    }

    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
        var offer = GetComponent<Offer>();

        // Without an Offer component, no event is activated.
        if (offer != null)
        {
            var offerEvnt = AnalyticsManager.Instance.GetEvent<SpecialOfferPurchaseAnalyticsEvent>();
            // The callback parameter becomes the card id, and the skull count comes from the
            // assigned contents generator.
            offerEvnt.SetDataAndActivate(offer.InternalProductId, parameter, scullCount.SkullsCount);

            var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
            gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.SpecialOffer);

            // The as cast yields null when the offer is not a Product, and then the common
            // purchase event is skipped.
            var product = offer as Product;

            if (product != null)
            {
                var commonPurchaseEvnt = AnalyticsManager.Instance.GetEvent<CommonPurchaseAnalyticsEvent>();
                commonPurchaseEvnt.SetDataAndActivate(product);
            }
        }
    }
}
