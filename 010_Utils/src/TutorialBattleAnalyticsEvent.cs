/*
 * Activate marks the event dirty only while its key is untracked. Send calls no provider and only
 * records the key as tracked.
 */
using UnityEngine;

public class TutorialBattleAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "TUTORIAL_BATTLE_EVENT";

    public void Activate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        SetEventAsTracked(eventKey);
    }
}
