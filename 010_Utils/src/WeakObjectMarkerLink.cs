/*
 * Serializable reference to a marker by id; LinkedMarker returns null when the manager lacks it.
 */
using System;
using UnityEngine;

[Serializable]
public class WeakObjectMarkerLink
{
    public int linkedMarkerId = -1;
    public string linkedMarkerSceneName = string.Empty;

    public WeakObjectMarker LinkedMarker
    {
        get
        {
            return WeakObjectMarkersManager.Instance.GetMarkerById(linkedMarkerId);
        }
    }
}
