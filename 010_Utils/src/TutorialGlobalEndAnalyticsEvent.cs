/*
 * Tracks the end of the whole tutorial. CheckAndActivate marks the event dirty while its key is
 * untracked, and Send records the key only when both tutorial progress flags are set.
 */
using UnityEngine;

public class TutorialGlobalEndAnalyticsEvent : AnalyticsEventBase
{
    private static readonly string eventKey = "TUTORIAL_GLOBAL_END";

    public void CheckAndActivate()
    {
        if (!CheckIfEventTracked(eventKey))
        {
            SetDirty();
        }
    }

    protected override void Send()
    {
        // If either flag is unset, the key stays untracked, so a later CheckAndActivate can mark
        // the event dirty again.
        if (CheckCondition("TUTORIAL_BATTLE_RESULT_IS_STARTED") && CheckCondition("TUTORIAL_LEDDER_IS_STARTED"))
        {
            SetEventAsTracked(eventKey);
        }
    }

    private bool CheckCondition(string key)
    {
        HCPlayerProfileTutorialProgress tutorialComponent = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileTutorialProgress>();
        // A missing property defaults to an empty string, so only the exact value "1" counts.
        return tutorialComponent.GetProperty(key, string.Empty) == "1";
    }
}
