// Stand-in for a third-party Unity audio toolkit (its object pool): own code, written from how the game calls it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Marks an instance made by the pool and remembers its prefab.</summary>
public class PoolableObject : MonoBehaviour
{
    public GameObject prefab;
}

/// <summary>
/// Instantiates prefabs through a pool: Destroy deactivates a pooled instance and keeps it,
/// Instantiate reuses a kept one, Preload puts one inactive instance in the pool.
/// </summary>
public static class ObjectPoolController
{
    static readonly Dictionary<GameObject, Stack<GameObject>> free = new Dictionary<GameObject, Stack<GameObject>>();

    public static GameObject Instantiate(GameObject prefab)
    {
        if (free.TryGetValue(prefab, out Stack<GameObject> stack))
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go == null) continue;
                go.SetActive(true);
                return go;
            }
        GameObject created = Object.Instantiate(prefab);
        created.AddComponent<PoolableObject>().prefab = prefab;
        return created;
    }

    public static void Destroy(GameObject obj)
    {
        PoolableObject poolable = obj.GetComponent<PoolableObject>();
        if (poolable == null || poolable.prefab == null) { Object.Destroy(obj); return; }
        obj.SetActive(false);
        if (!free.TryGetValue(poolable.prefab, out Stack<GameObject> stack)) free[poolable.prefab] = stack = new Stack<GameObject>();
        if (!stack.Contains(obj)) stack.Push(obj);
    }

    public static void Preload(GameObject prefab)
    {
        Destroy(Instantiate(prefab));
    }
}
