/*
 * Activate marks the event dirty on every call; Send has an empty body.
 */
using UnityEngine;

public class TutorialBattleStartAnalyticsEvent : AnalyticsEventBase
{
    public void Activate()
    {
        base.SetDirty();
    }

    protected override void Send()
    {
    }
}
