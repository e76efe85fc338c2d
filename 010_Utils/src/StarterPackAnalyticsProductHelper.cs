/*
 * Reports starter pack purchases on success only. It activates the starter pack purchase event
 * with the inspector's item and caption TID, then a game shop lead event and a common purchase
 * event.
 */
using UnityEngine;
public class StarterPackAnalyticsProductHelper : AnalyticsProductHelperBase
{
    [SerializeField]
    private Product ProductId;

    [SerializeField]
    private ProductPurchaseProcessorCardsAndSkulls ProductItem;

    public override void OnPurchaseStarted(string parameter = null)
    {
    }

    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
        var purchEvnt = AnalyticsManager.Instance.GetEvent<StarterPackPurchaseAnalyticsEvent>();
        purchEvnt.Apply(ProductItem, ProductId.captionTID);

        // Game shop
        var gameShopEvnt = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopEvnt.Activate(GameShopLeadPurchaseAnalyticsEvent.PurchaseType.Booster);

        // This uses the Product component on this GameObject, which may differ from the ProductId
        // field.
        var product = GetComponent<Product>();
        var commonPurchaseEvnt = AnalyticsManager.Instance.GetEvent<CommonPurchaseAnalyticsEvent>();
        commonPurchaseEvnt.SetDataAndActivate(product);
    }
}
