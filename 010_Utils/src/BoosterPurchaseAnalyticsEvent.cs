/*
 * Reports a booster purchase count on the next tick; only the last count set before that tick is
 * sent, e.g. calls with 2 then 5 send one "Booster=5".
 */
using UnityEngine;


public class BoosterPurchaseAnalyticsEvent : AnalyticsEventBase
{
    private int count;


    public void SetDataAndActivate(int count)
    {
        SetDirty();
        this.count = count;
    }

    protected override void Send()
    {
        var data = "Booster=" + count;

        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Booster_purchase", data);
    }
}
