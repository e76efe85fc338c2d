/*
 * Fans Init, Play, Pause and Stop out to a serialized array of AtlasAnimation components and
 * combines their state. Length is the longest member length, or 0 for an empty array, and
 * IsPlaying is true if any member plays.
 */
using UnityEngine;

public class AtlasAnimationController : MonoBehaviour
{
    [SerializeField]
    AtlasAnimation[] animationsToControl;

    private bool isInitialized;

    public float Length
    {
        get
        {
            float max = 0.0f;
            for (int i = 0; i < animationsToControl.Length; ++i)
            {
                if (max < animationsToControl[i].Length)
                {
                    max = animationsToControl[i].Length;
                }
            }
            return max;
        }
    }

    public void Init()
    {
        // The guard makes member Init run only once through this controller.
        if (!isInitialized)
        {
            isInitialized = true;
            for (int i = 0; i < animationsToControl.Length; ++i)
            {
                animationsToControl[i].Init();
            }
        }
    }

    void UpdateAnimationsList()
    {
        // Only writes a log line.
        DebugExtension.Log("UpdateAnimationsList");
    }

    public void Play()
    {
        foreach (AtlasAnimation animation in animationsToControl)
        {
            animation.Play();
        }
    }

    public void Pause()
    {
        foreach (AtlasAnimation animation in animationsToControl)
        {
            animation.Pause();
        }
    }

    public void Stop()
    {
        foreach (AtlasAnimation animation in animationsToControl)
        {
            animation.Stop();
        }
    }

    public bool IsPlaying()
    {
        bool isPlaying = false;
        foreach (AtlasAnimation animation in animationsToControl)
        {
            // Once a member reports playing, short-circuiting skips IsPlaying on the remaining
            // members.
            isPlaying = isPlaying || animation.IsPlaying();
        }
        return isPlaying;
    }
}
