/*
 * Plays a frame timeline from AtlasAnimationBase at a fixed frames-per-second rate, driven by real
 * time rather than scaled game time. Play readies the timeline, arms a start delay and enables the
 * component. Update then either waits out the delay and calls DoPlay, or turns the seconds since
 * playbackStartTime into a frame count. IterateByFrames clamps to the last frame and sets
 * playbackStartTime to -1 once the loops are used up, which stops advancing; Stop forces that end
 * state and disables the component.
 */
using UnityEngine;

public class AtlasAnimation : AtlasAnimationBase
{
    public enum LoopType
    {
        None,
        Always,
        Count
    }

    /// <summary>
    /// In Init, None forces one pass and Always forces -1 (endless); Count keeps loopsCount as set
    /// in the inspector.
    /// </summary>
    public LoopType loopType;

    public int loopsCount = 1;

    public bool playAutomatically = false;

    /// <summary>
    /// Total passes for the current playback, reset from loopsCount in Init and DoPlay. It is
    /// compared against elapsed frames, never decremented.
    /// </summary>
    private int loopsLeft = 0;

    public float startDelay = 0f;

    private DelayProcessor startDelayProcessor = null;

    /// <summary>
    /// Set by Play and cleared by Stop, so Start can tell whether playback was already requested.
    /// </summary>
    private bool playRequested = false;

    public int framesPerSecond = 30;

    /// <summary>
    /// Duration in seconds of the whole playback, or 0 when looping endlessly. Example: loopsCount
    /// 2 and 15 frames at 30 fps give 2 * 15 / 30 = 1 second.
    /// </summary>
    public override float Length
    {
        get
        {
            if (loopType == LoopType.Always)
            {
                return 0.0f;
            }

            return loopsCount * timeLineArray.Length / (float)framesPerSecond;
        }
    }

    public override void Init()
    {
        if (!IsInitialized)
        {
            base.Init();
            switch (this.loopType)
            {
                case LoopType.None:
                    loopsCount = 1;
                    break;
                case LoopType.Always:
                    loopsCount = -1;
                    break;
            }

            loopsLeft = loopsCount;
        }
    }

    protected override void Start()
    {
        base.Start();
        // Disabled until Play, so Update does no work while idle; a Play made before Start keeps
        // running.
        enabled = playRequested;
        if (playAutomatically && !playRequested)
        {
            Play();
        }
    }

    protected override void Update()
    {
        // A non-negative start time means playback is running; otherwise only a pending start
        // delay is polled.
        if (playbackStartTime >= 0.0f)
        {
            float currentTime = Time.realtimeSinceStartup;
            IterateByTime(currentTime - playbackStartTime);
        }
        else if (startDelayProcessor != null)
        {
            if (startDelayProcessor.Check(false))
            {
                DoPlay();
            }
        }
    }

    protected void IterateByTime(float timeSinceStart)
    {
        // Whole frames come from truncation, e.g. 0.5 s at 30 fps gives 15.
        float frameDuration = 1.0f / framesPerSecond;
        int framesPassedSincePlay = (int)(timeSinceStart / frameDuration);
        IterateByFrames(framesPassedSincePlay);
    }

    protected override void IterateByFrames(int framesPassedSincePlay)
    {
        // Endless playback (loopsLeft -1) skips this end check. Example with loopsLeft 2 and 10
        // frames: 19 frames gives 2 - 1 - 1 = 0 and continues, while 20 frames gives -1 and ends
        // on frame 9.
        if (framesPassedSincePlay > 0 && loopsLeft >= 0)
        {
            int numModByFPS = loopsLeft - 1 - framesPassedSincePlay / timeLineArray.Length;
            if (numModByFPS < 0)
            {
                playbackStartTime = -1.0f;
                framesPassedSincePlay = timeLineArray.Length - 1;
            }
        }
        base.IterateByFrames(framesPassedSincePlay);
    }

    public void Play()
    {
        // Play may come before Start, so the timeline must be ready here.
        Init();
        playRequested = true;
        enabled = true;
        startDelayProcessor = new DelayProcessor(startDelay);
        startDelayProcessor.Reset();
        // If the delay check passes at once, playback starts now instead of waiting for Update.
        if (startDelayProcessor.Check(false))
        {
            DoPlay();
        }
    }

    private void DoPlay()
    {
        // Ignored while already playing, so a Play call during playback does not restart it.
        if (playbackStartTime < 0.0f)
        {
            startDelayProcessor = null;
            playbackStartTime = Time.realtimeSinceStartup;
            loopsLeft = loopsCount;
            // Shows frame 0 at once rather than on the next Update.
            IterateByTime(0.0f);
        }
    }

    public void Pause()
    {
    }

    public void Stop()
    {
        // With loopsLeft 0 the end check goes negative for any timeline longer than one frame, so
        // this jumps to the last frame and clears playbackStartTime.
        loopsLeft = 0;
        if (timeLineArray != null)
        {
            IterateByFrames(timeLineArray.Length - 1);
        }
        startDelayProcessor = null;
        playRequested = false;
        enabled = false;
    }

}
