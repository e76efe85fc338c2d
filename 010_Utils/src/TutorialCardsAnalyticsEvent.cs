/*
 * Reports the cards tutorial once. Activate marks the event dirty only while its key is untracked,
 * and Send sends Tutorial_cards and then records the key.
 */
using UnityEngine;

public class TutorialCardsAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "TUTORIAL_CARDS_EVENT";

    public void Activate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        AnalyticsManager.Instance.GetProvider<AnalyticsProviderHCSDK>().SendEvent("Tutorial_cards", null);
        SetEventAsTracked(eventKey);
    }
}
