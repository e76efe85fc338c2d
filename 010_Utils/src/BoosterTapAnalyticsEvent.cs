/*
 * Reports a booster tap to HCSDK and records the price as a GameAnalytics sink resource event,
 * using the money type's name as the currency. Each SetDataAndActivate overwrites the fields, so
 * only the last tap before a manager tick is sent.
 */
using UnityEngine;

using GameAnalyticsSDK;


public class BoosterTapAnalyticsEvent : AnalyticsEventBase 
{
    private int count;
    private int price;
    private Money.InternalType internalMoneyType;
    private string boosterID;


    public void SetDataAndActivate(int count, int price, Money.InternalType internalMoneyType, string boosterID)
    {
        SetDirty();
        this.count = count;
        this.price = price;
        this.internalMoneyType = internalMoneyType;
        this.boosterID = boosterID;
    }

    protected override void Send()
    {
        var data = "Booster=" + count;
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Booster_tap", data);

        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, internalMoneyType.ToString(), price, "BuyBoosters", boosterID);
    }
}
