/*
 * Pools particle instances per prefab resource name. Init must run first, because it creates both
 * dictionaries. GetParticle lazily creates a pool, takes and activates an instance, and on a
 * pool's creation caches the mesh vertices of that first instance. Each particle handed out for
 * that prefab then receives the cached vertices. ReturnParticle deactivates instances and puts
 * them back; DeInit shuts down every pool and clears both caches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesController
{
	private Dictionary<string, ObjectsPool> particlePools;

	private Dictionary<string, Vector3[]> particleVertices;

	public void Init()
	{
		particlePools = new Dictionary<string, ObjectsPool>();
		particleVertices = new Dictionary<string, Vector3[]>();
	}

	public void DeInit()
	{
		foreach (KeyValuePair<string, ObjectsPool> particlePool in particlePools)
		{
			particlePool.Value.DeInit();
		}
		particlePools.Clear();
		particleVertices.Clear();
	}

	public HCParticle GetParticle(string prefab)
	{
		bool flag = false;
		HCParticle hCParticle = null;
		ObjectsPool value = null;
		if (!particlePools.TryGetValue(prefab, out value))
		{
			// A pool is created on first request, using OnCreateNewParticle as its factory and
			// loading the prefab by resource name.
			value = new ObjectsPool(OnCreateNewParticle, 0);
			value.InitWithResource(prefab);
			particlePools.Add(prefab, value);
			flag = true;
		}
		if (value != null)
		{
			hCParticle = (value.Get() as HCParticle);
			hCParticle.gameObject.SetActive(true);
		}
		// Vertices are cached only when the pool is created. If that first instance has no child
		// MeshFilter, later calls never retry and get no shared vertices.
		if (flag)
		{
			MeshFilter componentInChildren = hCParticle.gameObject.GetComponentInChildren<MeshFilter>();
			if ((bool)componentInChildren)
			{
				Vector3[] vertices = componentInChildren.sharedMesh.vertices;
				particleVertices.Add(prefab, vertices);
			}
		}
		Vector3[] sharedVertices;
		if ((bool)hCParticle && particleVertices.TryGetValue(prefab, out sharedVertices))
		{
			hCParticle.SetSharedVertices(sharedVertices);
		}
		return hCParticle;
	}

	public void ReturnParticle(string prefab, HCParticle particle)
	{
		ObjectsPool value = null;
		if (particlePools.TryGetValue(prefab, out value))
		{
			particle.gameObject.SetActive(false);
			value.PutBack(particle);
		}
		else
		{
			// For an unknown prefab, the particle is only logged and stays active.
			DebugExtension.LogError("can't return particle to pool " + prefab);
		}
	}

	private Object OnCreateNewParticle(Object prefab)
	{
		Object obj = prefab;
		// New instances are placed in the game world, then hidden recursively and deactivated;
		// GetParticle reactivates them.
		GameObject gameObject = Object.Instantiate(obj) as GameObject;
		GameWorld.GetInstance().PlaceObject(gameObject);
		GameObjectUtils.SetVisibleRecursively(gameObject, false);
		HCParticle component = gameObject.GetComponent<HCParticle>();
		gameObject.SetActive(false);
		return component;
	}
}
