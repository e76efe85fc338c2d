/*
 * Pools projectile objects per string key and returns each one to its pool automatically when the
 * projectile reports that it is done. ReservePoolForKey creates a pool from a resource, and
 * GetObjectForKey takes an instance, activates it and attaches a pooled listener. The listener's
 * done event leads to OnPutObjectBack, which deactivates the projectile and returns both the
 * projectile and the listener to their pools.
 */
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;
using System.Collections.Generic;


public class ProjectilesController
{
    /// <summary>
    /// Binds one handed-out projectile to its pool key; it unsubscribes from the projectile before
    /// raising its own event, so it fires once per GetObjectForKey.
    /// </summary>
    private class PutBackListener
    {
        readonly Observer<PutBackListener> readyToPutBackObserver = new Observer<PutBackListener>();

        public Observer<PutBackListener> ReadyToPutBackObserver { get { return readyToPutBackObserver; } }
        public string Key { get; private set; }
        public Projectile Object { get; private set; }

        public void Set(string key, Projectile obj)
        {
            Key = key;
            Object = obj;

            Object.ProjectileDoneObserver.Subscribe(OnProjectileUsageDone);
        }

        private void OnProjectileUsageDone(Projectile proj)
        {
            proj.ProjectileDoneObserver.UnSubscribe(OnProjectileUsageDone);

            readyToPutBackObserver.RaiseEvent(this);
        }
    }

    private readonly Dictionary<string, ObjectsPool> pools = new Dictionary<string, ObjectsPool>();
    private Utils.GenericNullableObjectsPool<PutBackListener> putBackListenersPool = new Utils.GenericNullableObjectsPool<PutBackListener>(0);
    /// <summary>
    /// Keeps references to the listeners whose projectile is still handed out.
    /// </summary>
    private List<PutBackListener> activePutBackListeners = new List<PutBackListener>();

    public ProjectilesController()
    {
    }

    public void DeInit()
    {
        foreach(ObjectsPool pool in pools.Values)
        {
            pool.DeInit();
        }
    }

    /// <summary>
    /// A later call with an existing key is ignored, even if it names a different resource.
    /// </summary>
    public void ReservePoolForKey(string key, string resource)
    {
        if (!pools.ContainsKey(key))
        {
            ObjectsPool poolForKey = new ObjectsPool(OnCreateNewProjectile, 0);
            poolForKey.InitWithResource(resource);
            pools.Add(key, poolForKey);
        }
    }

    /// <summary>
    /// The key must be reserved first; otherwise the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    public Projectile GetObjectForKey(string key)
    {
        Projectile result = pools[key].Get() as Projectile;

        result.gameObject.SetActive(true);

        PutBackListener curPutBackListener = putBackListenersPool.Get();
        curPutBackListener.Set(key, result);
        curPutBackListener.ReadyToPutBackObserver.Subscribe(OnPutObjectBack);

        activePutBackListeners.Add(curPutBackListener);
        return result;
    }

    private void OnPutObjectBack(PutBackListener pbl)
    {
        pbl.ReadyToPutBackObserver.UnSubscribe(OnPutObjectBack);

        pbl.Object.gameObject.SetActive(false);
        pools[pbl.Key].PutBack(pbl.Object);

        putBackListenersPool.PutBack(pbl);
        activePutBackListeners.Remove(pbl);
    }

    /// <summary>
    /// New instances start hidden and inactive; GetObjectForKey activates them when they are handed
    /// out.
    /// </summary>
    private Object OnCreateNewProjectile(Object prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        GameWorld.GetInstance().PlaceObject(go);

        Projectile project = go.GetComponent<Projectile>();
        project.Init();

        GameObjectUtils.SetVisibleRecursively(go, false);
        go.SetActive(false);

        return project;
    }
}
