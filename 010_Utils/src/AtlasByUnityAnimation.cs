/*
 * Follows a named clip on a legacy Animation component and, on each LateUpdate, shows the timeline
 * entry that matches the clip's normalized time. When the clip is not playing and tracking is not
 * forced, ProcessPause does nothing, so the current frame stays.
 */
using UnityEngine;

public class AtlasByUnityAnimation : AtlasAnimationBase
{
    public Animation animationToTrack;
    public string clipName;

    public bool alwaysTrackUnityAnimation = false;

    public override float Length
    {
        get
        {
            return animationToTrack[clipName].length;
        }
    }

    public override void Init()
    {
        if (!IsInitialized)
        {
            base.Init();
            // Runs after base.Init; an empty clipName falls back to the component's default clip.
            if (clipName.Equals(string.Empty))
            {
                clipName = animationToTrack.clip.name;
            }
        }
    }

    protected virtual void LateUpdate()
    {
        if (alwaysTrackUnityAnimation || animationToTrack.IsPlaying(clipName))
        {
            ProcessPlay();
        }
        else
        {
            ProcessPause();
        }
    }

    protected void ProcessPlay()
    {
        AnimationState animationState = animationToTrack[clipName];
        // The cast truncates toward zero: normalizedTime 0.6 with 5 entries gives 3. A time of 1.4
        // gives 7, which a looping clip wraps to 2 and other wrap modes clamp to 4.
        int frameToPlay = (int)(animationState.normalizedTime * timeLineArray.Length);

        if (frameToPlay < 0)
        {
            frameToPlay = 0;
        }
        if (frameToPlay >= timeLineArray.Length)
        {
            if (animationState.wrapMode == WrapMode.Loop)
            {
                frameToPlay = frameToPlay % timeLineArray.Length;
            }
            else
            {
                frameToPlay = timeLineArray.Length - 1;
            }
        }

        IterateByFrames(frameToPlay);
    }

    protected void ProcessPause()
    {
    }
}
