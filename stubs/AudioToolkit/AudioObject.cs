// Stand-in for a third-party Unity audio toolkit (the component of one playing sound): own code, written from how the game calls it.
using UnityEngine;

/// <summary>One sound started by AudioController.Play. It plays until stopped or destroyed.</summary>
public class AudioObject : MonoBehaviour
{
    public string audioID;
    /// <summary>Name of the category this sound belongs to (null when none).</summary>
    public string category;
    internal bool stopped;

    public bool IsPlaying() => !stopped;

    internal void Stop(float fadeOut)
    {
        if (stopped) return;
        stopped = true;
        Destroy(gameObject, fadeOut);
    }
}
