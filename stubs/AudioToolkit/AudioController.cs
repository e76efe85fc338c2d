// Stand-in for a third-party Unity audio toolkit (audio controller and categories): own code, written from how the game calls it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named group of sounds with its own volume and pause state.</summary>
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public bool IsPaused;
    public AudioCategory(string name) { Name = name; }
}

/// <summary>
/// Plays sounds by audio ID. The device plays nothing; the controller keeps the state the game
/// reads: what is playing, category volumes and paused categories. A category exists once it has
/// been set, paused or unpaused; an unknown category reads as full volume.
/// </summary>
public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public const string MusicCategory = "Music";
    readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
    readonly List<AudioObject> playing = new List<AudioObject>();
    /// <summary>Configuration: the category of each audio ID (IDs not listed have none).</summary>
    public readonly Dictionary<string, string> ItemCategories = new Dictionary<string, string>();

    public static AudioObject Play(string audioID) => Play(audioID, Instance.transform.position, null);

    public static AudioObject Play(string audioID, Transform parentObj) =>
        Play(audioID, parentObj != null ? parentObj.position : Vector3.zero, parentObj);

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null)
    {
        GameObject go = new GameObject("AudioObject " + audioID);
        if (parentObj != null) go.transform.SetParent(parentObj, true);
        go.transform.position = worldPosition;
        AudioObject audio = go.AddComponent<AudioObject>();
        audio.audioID = audioID;
        Instance.ItemCategories.TryGetValue(audioID, out audio.category);
        Instance.playing.Add(audio);
        return audio;
    }

    /// <summary>Stops every playing sound with this ID; with a fade-out its object lives for that time.</summary>
    public static bool Stop(string audioID, float fadeOut)
    {
        bool any = false;
        foreach (AudioObject audio in Playing())
            if (audio.audioID == audioID) { audio.Stop(fadeOut); any = true; }
        return any;
    }

    public static bool IsPlaying(string audioID) => Playing().Exists(a => a.audioID == audioID);

    /// <summary>Stops the sounds of the "Music" category.</summary>
    public static void StopMusic(float fadeOut)
    {
        foreach (AudioObject audio in Playing())
            if (audio.category == MusicCategory) audio.Stop(fadeOut);
    }

    public static AudioCategory GetCategory(string name) =>
        Instance.categories.TryGetValue(name, out AudioCategory c) ? c : null;

    public static float GetCategoryVolume(string name) => GetCategory(name)?.Volume ?? 1f;

    public static void SetCategoryVolume(string name, float volume) { Category(name).Volume = volume; }

    public static void PauseCategory(string name, float fadeOut) { Category(name).IsPaused = true; }

    public static void UnpauseCategory(string name, float fadeIn) { Category(name).IsPaused = false; }

    static AudioCategory Category(string name)
    {
        AudioCategory c = GetCategory(name);
        if (c == null) Instance.categories[name] = c = new AudioCategory(name);
        return c;
    }

    /// <summary>The sounds still playing (destroyed or stopped ones are dropped).</summary>
    static List<AudioObject> Playing()
    {
        List<AudioObject> list = Instance.playing;
        list.RemoveAll(a => a == null || a.stopped);
        return new List<AudioObject>(list);
    }
}
