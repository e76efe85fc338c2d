/*
 * Reports a social button tap once. Activate marks the event dirty only while its key is
 * untracked, and Send sends Button_social with no parameters and then records the key as tracked.
 */
using UnityEngine;

public class SocialButtonAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "SOCIAL_BUTTON_EVENT";

    public void Activate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Button_social", null);
        SetEventAsTracked(eventKey);
    }
}
