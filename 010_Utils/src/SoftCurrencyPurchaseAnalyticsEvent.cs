/*
 * SetDataAndActivate keeps a pack number and marks the event dirty. Send reports it through the
 * HCSDK provider as "Pack=<number>", e.g. "Pack=3".
 */
using UnityEngine;

public class SoftCurrencyPurchaseAnalyticsEvent : AnalyticsEventBase
{
    private int count;

    public void SetDataAndActivate(int count)
    {
        SetDirty();
        this.count = count;
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Soft_currency_purchase", "Pack=" + count.ToString());
    }
}
