/*
 * Maps a GameObject's instance ID to one component of a given MonoBehaviour type, so the component
 * can be found from its container object without a GetComponent call. Registration keeps the first
 * component for each object and ignores later ones for the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentByGameObjectRegistry <TComponentType> where TComponentType : MonoBehaviour
{
    private Dictionary<int, TComponentType> registry = new Dictionary<int, TComponentType>();

    public ComponentByGameObjectRegistry()
    {
    }

    public void RegisterComponent(TComponentType component, GameObject container)
    {
        int id = container.GetInstanceID();

        // Adds the item only if such key is not already registered
        if (!registry.ContainsKey(id))
        {
            registry.Add(id,component);
        }
    }

    public void UnregisterComponent(TComponentType component, GameObject container)
    {
        int id = container.GetInstanceID();
        registry.Remove(id);
    }

    public TComponentType GetComponent(GameObject container)
    {
        TComponentType component;
        int id = container.GetInstanceID();
        // For an unknown ID, TryGetValue leaves the default value, so null is returned.
        registry.TryGetValue(id,out component);
        return component;
    }
}
