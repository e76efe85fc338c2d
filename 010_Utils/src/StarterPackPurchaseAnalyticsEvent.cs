/*
 * Apply stores the purchased item and product id and marks the event dirty. Send reports
 * starter_pack_purchase through the HCSDK provider.
 */
using UnityEngine;

public class StarterPackPurchaseAnalyticsEvent : AnalyticsEventBase
{
    private ProductPurchaseProcessorCardsAndSkulls productItem;
    private string productId;

    public void Apply(ProductPurchaseProcessorCardsAndSkulls productItem, string productId)
    {
        this.productItem = productItem;
        this.productId = productId;
        SetDirty();
    }

    protected override void Send()
    {
        // An empty string rather than null selects the provider overload that passes parameters.
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("starter_pack_purchase", string.Empty);
    }
}
