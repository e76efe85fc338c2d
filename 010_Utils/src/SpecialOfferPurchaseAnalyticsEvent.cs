/*
 * Stores offer id, card id and skull count. On Send it reports "ID=<offer>,Card=<card>" through
 * the HCSDK provider and adds GameAnalytics source events for what the offer granted.
 */
using UnityEngine;

public class SpecialOfferPurchaseAnalyticsEvent : AnalyticsEventBase
{
    private string offerId, cardId;
    private int skullCount;

    public void SetDataAndActivate(string offerId, string cardId, int skullCount)
    {
        this.offerId = offerId;
        this.cardId = cardId;
        this.skullCount = skullCount;
        SetDirty();
    }

    protected override void Send()
    {
        string eventInfo = "ID=" + offerId + ",Card=" + cardId;
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Special_offer_purchase", eventInfo);

        //Game Analytics
        if (skullCount != 0)
        {
            // Skulls are reported only when the count is non-zero.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Skulls", skullCount, "RealMoneyPurchaise", offerId);
        }
        // A null cardId prints as empty in eventInfo, since string concatenation treats null as
        // empty, but it skips this card event.
        if (cardId != null)
        {
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Card", 1f, "RealMoneyPurchaise", cardId);
        }
    }
}
