/*
 * Drives the atlas frame from a tracked particle system's playback time on each LateUpdate. While
 * the system plays, the frame comes either from stretching the timeline over the system's duration
 * or from a fixed frames-per-second rate. While the system is not playing, the first timeline
 * entry is shown. Length reports infinity for looping systems and the duration otherwise.
 */
using UnityEngine;

public class AtlasAnimationByParticleSystem : AtlasAnimationBase
{
    public ParticleSystem particleSystemToTrack;

    public PlaybackType playbackType;
    /// <summary>
    /// Read only on the frames-per-second path.
    /// </summary>
    public float framesPerSecond;

    public enum PlaybackType
    {
        StretchToSystemDuration,
        OnceNotStretch,
        Loop
    }

    public override float Length
    {
        get
        {
            if (particleSystemToTrack.loop)
            {
                return MathUtils.Infinity;
            }
            else
            {
                return particleSystemToTrack.duration;
            }
        }
    }

    protected virtual void LateUpdate()
    {
        if (particleSystemToTrack.isPlaying)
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
        // Stretching needs a finite duration, so looping systems always take the frames-per-second
        // path.
        if ((playbackType == PlaybackType.StretchToSystemDuration) && !particleSystemToTrack.loop)
        {
            ProcessPlayWithStretch();
        }
        else
        {
            ProcessPlayWithFps();
        }
    }

    protected void ProcessPlayWithFps()
    {
        // For example, 0.5 s at 12 fps gives 6. With 4 entries, Loop wraps this to 2, while the
        // other modes hold the last entry, 3.
        int framesPassedSincePlay = Mathf.FloorToInt(particleSystemToTrack.time * framesPerSecond);
        if (framesPassedSincePlay < 0)
        {
            framesPassedSincePlay = 0;
        }
        if (framesPassedSincePlay >= timeLineArray.Length)
        {
            if (playbackType == PlaybackType.Loop)
            {
                framesPassedSincePlay = framesPassedSincePlay % timeLineArray.Length;
            }
            else
            {
                framesPassedSincePlay = timeLineArray.Length - 1;
            }
        }

        IterateByFrames(framesPassedSincePlay);
    }

    protected void ProcessPlayWithStretch()
    {
        // Fraction of the duration scaled to the timeline: 1.5 s of 3 s with 8 entries gives 4.
        // The end of the duration is clamped to the last entry.
        float framesPassedSincePlay = particleSystemToTrack.time / particleSystemToTrack.duration;
        int frameToPlay = Mathf.FloorToInt(framesPassedSincePlay * timeLineArray.Length);

        if (frameToPlay < 0)
        {
            frameToPlay = 0;
        }
        if (frameToPlay >= timeLineArray.Length)
        {
            frameToPlay = timeLineArray.Length - 1;
        }

        IterateByFrames(frameToPlay);
    }

    protected void ProcessPause()
    {
        // Shows the first timeline entry whenever the system isn't playing.
        IterateByFrames(0);
    }
}
