/*
 * Reports a shop button tap once. Activate marks the event dirty only while its key is untracked,
 * and Send sends Tap_shop_button and then records the key as tracked.
 */
using UnityEngine;

public class TapShopButtonAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "TAP_SHOP_BUTTON_EVENT";

    public void Activate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Tap_shop_button", null);
        SetEventAsTracked(eventKey);
    }
}
