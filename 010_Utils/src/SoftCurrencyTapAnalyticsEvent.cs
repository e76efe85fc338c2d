/*
 * Records a soft currency pack tap. On Send, the HCSDK provider gets "Pack=<count>", and
 * GameAnalytics gets two events tagged with the pack id: a sink of the price in the given currency
 * and a source of the pack amount as Credits.
 */
using UnityEngine;

public class SoftCurrencyTapAnalyticsEvent : AnalyticsEventBase
{
    private int count, amount, price;
    private string currency, packId;

    public void SetDataAndActivate(int count, int amount, int price, string currency, string packId)
    {
        base.SetDirty();
        this.count = count;
        this.price = price;
        this.amount = amount;
        this.currency = currency;
        this.packId = packId;
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Soft_currency_tap", "Pack=" + count.ToString());
        //GameAnalytics SDK
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, this.currency, this.price, "BuyCredits", this.packId);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Credits", this.amount, "SellSkulls", this.packId);
    }
}
