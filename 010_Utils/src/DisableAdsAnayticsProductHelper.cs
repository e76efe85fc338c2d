/*
 * Both purchase callbacks have empty bodies, so this helper activates no analytics events.
 */
using UnityEngine;

public class DisableAdsAnayticsProductHelper : AnalyticsProductHelperBase
{
    public override void OnPurchaseFinishedSuccessfully(string parameter = null)
    {
    }

    public override void OnPurchaseStarted(string parameter = null)
    {
    }
}
