/*
 * Lazily created singleton that maps marker ids of the loaded scene to weak references: markers
 * add themselves through RegisterMarker, and links read them back through GetMarkerById. The table
 * belongs to one scene name; RegisterMarker discards it when the loaded level name changes, and
 * Deinit drops the whole instance.
 */
using System;
using System.Collections.Generic;

public class WeakObjectMarkersManager
{
    static WeakObjectMarkersManager self;

    public static WeakObjectMarkersManager Instance
    {
        get
        {
            if (self == null)
            {
                self = new WeakObjectMarkersManager();
            }

            return self;
        }
    }

    string currentSceneName;
    Dictionary<int, WeakReference> registeredMarkers;

    private WeakObjectMarkersManager()
    {
        PrepareForNewScene();
    }

    public static void Deinit()
    {
        // The next Instance access builds a fresh manager with an empty table.
        self = null;
    }

    public void RegisterMarker(WeakObjectMarker marker)
    {
        // The first registration after a level load starts an empty table, so entries from the
        // previous scene are dropped.
        if (currentSceneName != GetCurrentSceneName())
        {
            PrepareForNewScene();
        }

        if (MarkerBelongsToCurrentScene(marker))
        {
            // A repeated id replaces the older entry, so the last marker registered with it wins.
            if (registeredMarkers.ContainsKey(marker.MarkerId))
            {
                registeredMarkers[marker.MarkerId] = new WeakReference(marker);
            }
            else
            {
                registeredMarkers.Add(marker.MarkerId, new WeakReference(marker));
            }
        }
    }

    public WeakObjectMarker GetMarkerById(int markerId)
    {
        WeakObjectMarker findedMarker = null;

        // No scene check happens here; the table is reset only when a marker registers.
        if (registeredMarkers.ContainsKey(markerId))
        {
            WeakReference weakReference = registeredMarkers[markerId];

            if (weakReference.IsAlive)
            {
                findedMarker = weakReference.Target as WeakObjectMarker;
            }
            else
            {
                // A collected entry is removed and null is returned without logging; only a
                // missing id logs an error.
                registeredMarkers.Remove(markerId);
            }
        }
        else
        {
            DebugExtension.LogError("Unable to find marker with Id " + markerId + " in scene " + currentSceneName);
        }

        return findedMarker;
    }

    void PrepareForNewScene()
    {
        currentSceneName = GetCurrentSceneName();
        registeredMarkers = new Dictionary<int, WeakReference>();
    }

    void ForceMarkersRegistration()
    {
        WeakObjectMarker[] markers = UnityEngine.Object.FindObjectsOfType<WeakObjectMarker>();
        foreach (WeakObjectMarker marker in markers)
        {
            // Markers with a negative id, including the default -1, are skipped.
            if (marker.MarkerId >= 0)
            {
                RegisterMarker(marker);
            }
        }
    }

    bool MarkerBelongsToCurrentScene(WeakObjectMarker marker)
    {
        // A marker stored with another scene's name is logged and left out of the table.
        bool isCurrentScene = currentSceneName == marker.SceneName;

        if (!isCurrentScene)
        {
            DebugExtension.LogError("Marker with Id " + marker.MarkerId + " belongs to scene " + marker.SceneName + " intead of current one (" + currentSceneName + ")");
        }

        return isCurrentScene;
    }

    string GetCurrentSceneName()
    {
        string sceneName = UnityEngine.Application.loadedLevelName;
        return sceneName;
    }
}
