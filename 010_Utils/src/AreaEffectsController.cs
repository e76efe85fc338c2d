/*
 * Hands out reusable area-effect objects from one pool keyed "AreaEffect" and takes each back once
 * its playback ends. GetObject activates a pooled object and pairs it with a pooled listener. The
 * object's playback-finished event reaches that listener, which raises its own event to
 * OnPutObjectBack, where the object is deactivated and both object and listener go back to their
 * pools. DeInit passes shutdown on to every pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaEffectsController {
    /// <summary>
    /// Pools by key. The constructor fills only the "AreaEffect" entry, which GetObject indexes
    /// directly.
    /// </summary>
    private readonly Dictionary<string, ObjectsPool> pools;

    private static readonly string prefabName = "AreaEffects/AreaEffect";

    public AreaEffectsController() {
        pools = new Dictionary<string, ObjectsPool>();
        ReservePoolForKey("AreaEffect", prefabName);
    }

    private Utils.GenericNullableObjectsPool<PutBackListener>
        putBackListenersPool = new Utils.GenericNullableObjectsPool<PutBackListener>();

    public void DeInit() {
        foreach (ObjectsPool pool in pools.Values) {
            pool.DeInit();
        }
    }

    /// <summary>
    /// Does nothing if the key already has a pool, so a repeated call keeps the first resource.
    /// </summary>
    private void ReservePoolForKey(string key, string resource) {
        if (!pools.ContainsKey(key)) {
            ObjectsPool pool = new ObjectsPool(OnCreateNewEffect);
            pool.InitWithResource(resource);
            pools.Add(key, pool);
        }
    }

    public AreaEffectsParentObject GetObject() {
        AreaEffectsParentObject obj = pools["AreaEffect"].Get() as AreaEffectsParentObject;
        obj.gameObject.SetActive(true);
        PutBackListener listener = putBackListenersPool.Get();
        listener.Set("AreaEffect", obj);
        // Subscribed on each checkout and removed again in OnPutObjectBack, so a reused listener
        // calls back only once per checkout.
        listener.ReadyToPutBackObserver.Subscribe(OnPutObjectBack);
        return obj;
    }

    private void OnPutObjectBack(PutBackListener pbl) {
        pbl.ReadyToPutBackObserver.UnSubscribe(OnPutObjectBack);
        // Deactivated before going back to the pool, which is the same inactive state that
        // OnCreateNewEffect gives new instances.
        pbl.Object.gameObject.SetActive(false);
        pools[pbl.Key].PutBack(pbl.Object);
        putBackListenersPool.PutBack(pbl);
    }

    /// <summary>
    /// Passed to each pool as its factory. It returns the component rather than the GameObject, and
    /// GetObject casts that component back.
    /// </summary>
    private UnityEngine.Object OnCreateNewEffect(UnityEngine.Object prefab) {
        GameObject obj = Object.Instantiate(prefab) as GameObject;
        GameWorld.GetInstance().PlaceObject(obj);

        AreaEffectsParentObject parent = obj.GetComponent<AreaEffectsParentObject>();
        parent.Init();

        GameObjectUtils.SetVisibleRecursively(obj,false);

        obj.SetActive(false);
        return parent;
    }


    /// <summary>
    /// Links one checked-out object to its pool key. Listeners are reused, so Set rebinds one on
    /// every checkout.
    /// </summary>
    private class PutBackListener {
        private readonly Observer<PutBackListener> readyToPutBackObserver =
            new Observer<PutBackListener>();

        public PutBackListener() { }

        public Observer<PutBackListener> ReadyToPutBackObserver {
            get { return readyToPutBackObserver; }
        }

        public string Key { get; private set; }

        public AreaEffectsParentObject Object {  get; private set; }

        public void Set(string key, AreaEffectsParentObject obj) {
            Key = key;
            Object = obj;
            Object.EffectsArePlayedObserver.Subscribe(OnEffectsPlaybackOver);
        }

        private void OnEffectsPlaybackOver(AreaEffectsParentObject obj) {
            // Unsubscribes first so a later playback of this object cannot reach a listener that
            // has been reused.
            obj.EffectsArePlayedObserver.UnSubscribe(OnEffectsPlaybackOver);
            readyToPutBackObserver.RaiseEvent(this);
        }
    }
}
