/*
 * Shows a frame the caller chooses: SetStep initializes on first use, then displays that timeline
 * position.
 */
using UnityEngine;

public class AtlasStepAnimation : AtlasAnimationBase
{
    public override float Length
    {
        get
        {
            return framesInAnimation;
        }
    }

    public void SetStep(int value)
    {
        if (!IsInitialized)
        {
            Init();
        }
        IterateByFrames(value);
    }
}
