/*
 * Keeps a scene object named "WorldMap" in step with the LevelSequenceDescriptor on this
 * GameObject while editing, using one marker per level plus a single minimap marker. In play mode
 * Init only finds the objects and disables the component, so Update does no work. In the editor,
 * each Update renumbers matches, drops duplicate and orphaned markers and adds missing ones. It
 * then copies marker positions back onto the levels and the minimap marker position back onto the
 * descriptor, so dragging markers edits the level data. Markers and levels are paired by
 * GameObject name alone.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class LevelsUpdater : MonoBehaviour
{
    LevelSequenceDescriptor lsd;
    /// <summary>
    /// When not playing and the field is null, the getter runs Init, so editor-time access works
    /// even before Start. Most methods read the backing fields directly instead.
    /// </summary>
    LevelSequenceDescriptor LSD
    {
        get
        {
            if (!Application.isPlaying && lsd == null)
            {
                Init();
            }

            return lsd;
        }

        set
        {
            lsd = value;
        }
    }
    /// <summary>
    /// Set only at the end of edit-mode Init; the play-mode early return leaves it false.
    /// </summary>
    bool inited = false;

    GameObject levelsMarkersRoot;
    GameObject LevelsMarkersRoot
    {
        get
        {
            if (!Application.isPlaying && levelsMarkersRoot == null)
            {
                Init();
            }

            return levelsMarkersRoot;
        }

        set
        {
            levelsMarkersRoot = value;
        }
    }

    GameObject minimapMarker;

    void Start()
    {
        if (!inited)
        {
            Init();
        }
    }

    void OnDestroy()
    {
        // Play-mode Init clears enabled, so runtime destruction leaves the markers; in the editor
        // the markers and map background are removed.
        if (levelsMarkersRoot != null && enabled)
        {
            RemoveAllMarkers();
            levelsMarkersRoot.GetComponent<Image>().sprite = null;
        }
    }

    void Init()
    {
        // Looked up by name and may be null; each marker method checks for that.
        levelsMarkersRoot = GameObject.Find("WorldMap");
        LSD = GetComponent<LevelSequenceDescriptor>();
        if (Application.isPlaying)
        {
            // Disabling here stops Update at runtime, but the objects found above stay assigned.
            enabled = false;
            return;
        }

        if (levelsMarkersRoot != null)
        {
            AddLevelMarkers();
            AddMinimapMarker();
            // Needs an Image on WorldMap; the chapter's map background is shown on it.
            levelsMarkersRoot.GetComponent<Image>().sprite = LSD.WorldMapBack;
        }

        inited = true;
        DebugExtension.Log("init");
    }

    void Update()
    {
        if (!enabled)
            return;

        // Duplicates and orphans are removed before positions sync, because UpdateMarkersPositions
        // dereferences getLevel for every marker name.
        UpdateLevelsArray();
        RemoveMarkerDublicates();

        RemoveExceedingLevelMarkers();
        AddLevelMarkers();
        UpdateMarkersPositions();

        UpdateMinimapMarkerPosition();
    }

    void UpdateLevelsArray()
    {
        // Matches are renamed and numbered in hierarchy order, so the third becomes "Match2" with
        // ID 2; WinActiveMatch treats ID count - 1 as the last match.
        LevelDescriptor[] levels = GetComponentsInChildren<LevelDescriptor>();

        foreach (LevelDescriptor level in levels)
        {
            LevelMatch[] matches = level.gameObject.GetComponentsInChildren<LevelMatch>();

            for (int i = 0; i < matches.Length; i++)
            {
                matches[i].name = "Match" + i.ToString();
                matches[i].ID = i;
            }
        }
    }

    void RemoveAllMarkers()
    {
        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();

        foreach (WorldMapCursorController marker in markers)
        {
            if (Application.isPlaying)
            {
                // Outside play mode deferred Destroy is not allowed, so DestroyImmediate is used
                // there, here and in the other removal methods.
                Destroy(marker.gameObject);
            }
            else
            {
                DestroyImmediate(marker.gameObject);
            }
        }

        if (minimapMarker != null)
        {
            if (Application.isPlaying)
            {
                Destroy(minimapMarker);
            }
            else
            {
                DestroyImmediate(minimapMarker);
            }
        }
    }

    void RemoveMarkerDublicates()
    {
        if (levelsMarkersRoot == null)
            return;

        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();

        List<WorldMapCursorController> uniqueMarkers = new List<WorldMapCursorController>();

        foreach (WorldMapCursorController marker in markers)
        {
            // The first marker with each name is kept; for example, a second "Level1" marker is
            // destroyed.
            if (!containesObjectWithName<WorldMapCursorController>(uniqueMarkers, marker.name))
            {
                uniqueMarkers.Add(marker);
            }
        }

        for (int i = 0; i < markers.Length; i++)
        {
            if (!uniqueMarkers.Contains(markers[i]))
            {
                if (Application.isPlaying)
                {
                    Destroy(markers[i].gameObject);
                }
                else
                {
                    DestroyImmediate(markers[i].gameObject);
                }
            }
        }
    }

    void UpdateMarkersPositions()
    {
        if (levelsMarkersRoot == null)
            return;

        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();

        foreach (WorldMapCursorController nodeMarker in markers)
        {
            // Data flows from marker to level: moving a marker overwrites its level's local
            // position. In the editor, getLevel rescans the children on each call.
            if (nodeMarker.transform.localPosition != LSD.getLevel(nodeMarker.name).transform.localPosition)
            {
                LSD.getLevel(nodeMarker.name).transform.localPosition = nodeMarker.transform.localPosition;
            }
        }
    }

    //Removes markers which have not corresponding LevelDescriptors
    void RemoveExceedingLevelMarkers()
    {
        if (levelsMarkersRoot == null)
            return;

        LevelDescriptor[] levels = GetComponentsInChildren<LevelDescriptor>();
        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();
        // Names are gathered first and removed afterwards; RemoveMarker destroys every marker with
        // the given name.
        List<string> toDelete = new List<string>();

        foreach (WorldMapCursorController marker in markers)
        {
            bool shouldAdd = true;
            foreach (LevelDescriptor level in levels)
            {
                if (level.name == marker.name)
                {
                    shouldAdd = false;
                    break;
                }
            }

            if (shouldAdd)
            {
                toDelete.Add(marker.name);
            }
        }

        foreach (string item in toDelete)
        {
            RemoveMarker(item);
        }
    }

    //Adds marker for nonexisting levelMarkers
    void AddLevelMarkers()
    {
        if (levelsMarkersRoot == null)
            return;

        LevelDescriptor[] levels = GetComponentsInChildren<LevelDescriptor>();
        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();

        List<LevelDescriptor> toAdd = new List<LevelDescriptor>();

        foreach (LevelDescriptor level in levels)
        {
            bool shouldAdd = true;
            for (int i = 0; i < markers.Length; i++)
            {
                if (level.name == markers[i].name)
                {
                    shouldAdd = false;
                    break;
                }
            }

            if (shouldAdd)
            {
                toAdd.Add(level);
            }
        }

        foreach (LevelDescriptor item in toAdd)
        {
            AddMarker(item);
        }
    }

    void AddMarker(LevelDescriptor level)
    {
        if (LSD != null)
        {
            // The marker comes from the chapter's prefab and is named after its level so later
            // passes can pair them. It is placed under WorldMap at the level's local position.
            GameObject marker = Instantiate(LSD.MapMarkerPrefab);
            marker.name = level.name;
            marker.transform.parent = levelsMarkersRoot.transform;
            marker.transform.localPosition = level.transform.localPosition;
            marker.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
    }

    bool containesObjectWithName<T>(List<T> array, string name)
    {
        foreach (T item in array)
        {
            // Reads a public "name" property by reflection, which components have.
            if ((string)item.GetType().GetProperty("name").GetValue(item, null) == name)
            {
                return true;
            }
        }

        return false;
    }

    void RemoveMarker(string name)
    {
        WorldMapCursorController[] markers = levelsMarkersRoot.GetComponentsInChildren<WorldMapCursorController>();

        foreach (WorldMapCursorController marker in markers)
        {
            if (marker.name == name)
            {
                if (Application.isPlaying)
                {
                    Destroy(marker.gameObject);
                }
                else
                {
                    DestroyImmediate(marker.gameObject);
                }
            }
        }
    }

    void AddMinimapMarker()
    {
        // A scene object named "Minimap" is expected here and is dereferenced below.
        GameObject minimap = GameObject.Find("Minimap");

        // Only one minimap marker is created; an existing one stops a new one being added, and it
        // is tracked for position updates instead.
        MinimapMarker existingMarker = minimap.GetComponentInChildren<MinimapMarker>();
        if (existingMarker != null)
        {
            minimapMarker = existingMarker.gameObject;
            return;
        }

        if (LSD != null)
        {
            // The prefab comes from the UIWorldMap on WorldMap, and the marker is placed at the
            // chapter's saved minimap position.
            minimapMarker = Instantiate(levelsMarkersRoot.GetComponent<UIWorldMap>().MinimapMarker) as GameObject;
            minimapMarker.name = "MinimapMarker";
            minimapMarker.transform.parent = minimap.transform;
            (minimapMarker.transform as RectTransform).anchoredPosition3D = LSD.MinimapMarkerPosition;
            minimapMarker.transform.localScale = Vector3.one;
        }
    }

    void UpdateMinimapMarkerPosition()
    {
        if (minimapMarker != null)
        {
            // Runs every editor Update, so dragging the minimap marker writes its anchored
            // position back to the chapter.
            LSD.MinimapMarkerPosition = (minimapMarker.transform as RectTransform).anchoredPosition3D;
        }
    }
}
