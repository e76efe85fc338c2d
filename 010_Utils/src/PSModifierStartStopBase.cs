/*
 * Base for emission gates: switchOn starts false on Init and is reported through IsGranted, which
 * the particle system reads after each UpdateSystem.
 */
using UnityEngine;

public class PSModifierStartStopBase : PSModifierBase
{
    protected bool								switchOn;

    public override void Init()
    {
        switchOn = false;
        base.Init();
    }

    public virtual bool IsGranted()
    {
        return switchOn;
    }
}
