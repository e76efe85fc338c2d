/*
 * Hands out pooled HitIndicator objects keyed by prefab name and takes them back automatically
 * when they finish. PrepareHitMarkers must run for a name before GetHitMarker, because the pool
 * lookup otherwise throws KeyNotFoundException. Each indicator handed out is paired with a pooled
 * PutBackListener, which waits for the indicator's done event and then has the allocator return
 * both the indicator and the listener to their pools.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitMarkersAllocator
{	
	public HitMarkersAllocator()
	{
		pools = new Dictionary<string, ObjectsPool>();
	}
	
	public void DeInit()
	{		
		foreach (ObjectsPool pool in pools.Values)
		{
			pool.DeInit();
		}
	}
	
	/// <summary>
	/// A name already present is ignored, so repeated calls for the same prefab create only one
	/// pool.
	/// </summary>
	public void PrepareHitMarkers(string prefabName)
	{
		if (pools.ContainsKey(prefabName) == false)
		{
			ObjectsPool pool = new ObjectsPool(OnCreateNewHitMarker);
			pool.InitWithResource(prefabName);
			pools.Add(prefabName, pool);
		}
	}
	
	public HitIndicator GetHitMarker(string prefabName)
	{
		HitIndicator retVal = pools[prefabName].Get() as HitIndicator;
		retVal.gameObject.SetActive(true);
		
		// Listeners are reused through their own pool; each one carries the pool key needed to
		// return its indicator.
		PutBackListener pbl = putBackListenersPool.Get();
		pbl.Set(prefabName, retVal);
		
		pbl.ReadyToPutBackObserver.Subscribe(OnPutObjectBack);
		return retVal;
	}
	
	private class PutBackListener
	{
		public Observer<PutBackListener> ReadyToPutBackObserver
		{
			get
			{
				return readyToPutBackObserver;
			}		
		}
		
		public string Key
		{
			get;
			private set;
		}
		
		public HitIndicator Object
		{
			get;
			private set;
		}
		
		public void Set(string key, HitIndicator obj)
		{
			Key = key;
			Object = obj;
			Object.HitIndicatorDoneObserver.Subscribe(OnHitMarkerUsageDone);
		}
		
		/// <summary>
		/// Unsubscribes before raising, so that after the listener and indicator are reused, each
		/// done event reaches only the current pairing.
		/// </summary>
		private void OnHitMarkerUsageDone()
		{
			Object.HitIndicatorDoneObserver.UnSubscribe(OnHitMarkerUsageDone);				
			readyToPutBackObserver.RaiseEvent(this);
		}
		
		private readonly Observer<PutBackListener> readyToPutBackObserver = new Observer<PutBackListener>();
	}	
	
	/// <summary>
	/// Unsubscribes first for the same reason the listener does; the indicator has already hidden
	/// and disabled itself before this runs.
	/// </summary>
	private void OnPutObjectBack(PutBackListener pbl)
	{
		pbl.ReadyToPutBackObserver.UnSubscribe(OnPutObjectBack);
		pbl.Object.gameObject.SetActive(true);				
		pools[pbl.Key].PutBack(pbl.Object);
		putBackListenersPool.PutBack(pbl);
	}
	
	/// <summary>
	/// Creation callback for new pool entries: each instance is placed in the game world, hidden
	/// and deactivated, and the pool stores its HitIndicator component.
	/// </summary>
	private Object OnCreateNewHitMarker(Object prefab)
	{		
		GameObject newObject = Object.Instantiate(prefab) as GameObject;
		GameWorld.GetInstance().PlaceObject(newObject);
		GameObjectUtils.SetVisibleRecursively(newObject, false);
		
		HitIndicator comp = newObject.GetComponent<HitIndicator>();
		newObject.SetActive(false);
		return comp;	
	}
	
	private Dictionary<string, ObjectsPool> pools;
	private Utils.GenericNullableObjectsPool<PutBackListener> putBackListenersPool = new Utils.GenericNullableObjectsPool<PutBackListener>();
}
