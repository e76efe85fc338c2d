/*
 * Scene component that registers itself with WeakObjectMarkersManager in Awake; its serialized id
 * sets its key there, and its scene name must match the loaded level.
 */
using UnityEngine;

/// <summary>
/// Awake and Update also run in the editor outside play mode.
/// </summary>
[ExecuteInEditMode]
public class WeakObjectMarker : MonoBehaviour
{
    [SerializeField]
    bool initialized = false;

    [SerializeField]
    int markerId = -1;

    [SerializeField]
    string sceneName = string.Empty;

    public int MarkerId
    {
        get
        {
            return markerId;
        }
    }

    public string SceneName
    {
        get
        {
            return sceneName;
        }
    }

    void Awake()
    {
        RegisterMarker();
    }

    void Update()
    {
        TryToInit();
        KeepSceneUpdated();
    }

    void TryToInit()
    {
        if (!initialized)
        {
            Init();
        }
    }

    void Init()
    {
    }

    void KeepSceneUpdated()
    {
    }

    void RegisterMarker()
    {
        WeakObjectMarkersManager.Instance.RegisterMarker(this);
    }
}
