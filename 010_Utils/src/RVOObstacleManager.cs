/*
 * Tracks avoidance obstacles for the simulator in two ways. Static obstacles are added to the
 * simulator at once, one per surface, while their removals are queued for the next update; dynamic
 * obstacles are kept here under reused ids, and the simulator's whole dynamic set is rebuilt from
 * them after any add or remove. UpdateObstacles, reached each fixed step through RVOFixedUpdate,
 * applies queued removals and then processes whichever set is dirty. The instance is created on
 * first access, and Deinit discards it so the next access starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class RVOObstacleManager
{
	private static RVOObstacleManager instance = null;
	
	/// <summary>
	/// Each entry in surfaces yields its own registration, all sharing the same points.
	/// </summary>
	public class ObstacleDescription
	{
		public ICollection<Vector3> points;
		public ICollection<string> surfaces;
		public bool isStatic;
		public object userData;
	}
	
	class InternalObstacleDescription
	{
		public Vector2[] points;
		public string surface;
		public int registeredId;
		public object userData;
	}
	
	/// <summary>
	/// Keyed by ids from GetNewDynamicObstacleId, which are separate from simulator ids.
	/// </summary>
	Dictionary<int, InternalObstacleDescription> dynamicObstacles;
	int dynamicObstacleMaxId;
	
	List<int> staticObstaclesToDelete;
	
	bool areStaticObstaclesDirty; //true if static obstacle is added or removed and we need to update it in simulator
	bool areDynamicObstaclesDirty; //true if dynamic obstacle is added or removed and we need to update it in simulator

	private RVOObstacleManager()
	{
		dynamicObstacles = new Dictionary<int, InternalObstacleDescription>();
		dynamicObstacleMaxId = 0;

		staticObstaclesToDelete = new List<int>();

		// Both start dirty so the first UpdateObstacles processes both sets.
		areStaticObstaclesDirty = true;
		areDynamicObstaclesDirty = true;
	}

	public static RVOObstacleManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new RVOObstacleManager();
			}
			return instance;
		}
	}

	public static void Deinit()
	{
		instance = null;
	}

	public int[] RegisterObstacle(ObstacleDescription description)
	{
		return description.isStatic ? RegisterStaticObstacle(description) : RegisterDynamicObstacle(description);
	}
	
	int[] RegisterStaticObstacle(ObstacleDescription description)
	{
		// One returned id per surface, in the surfaces' enumeration order.
		int[] registeredIds = new int[description.surfaces.Count];

		var points = new Vector2[description.points.Count];
		int index = 0;
		foreach (var point in description.points)
		{
			points[index] = RVOUtils.UnityPosToRVOPos(point);
			index++;
		}

		index = 0;
		foreach (var surface in description.surfaces)
		{
			int surfaceId = RVOSimulator.Instance.AddNewSurface(surface);
			registeredIds[index] = Simulator.Instance.addObstacle(points, surfaceId);
			index++;
		}

		areStaticObstaclesDirty = true;
		
		return registeredIds;
	}
	
	int[] RegisterDynamicObstacle(ObstacleDescription description)
	{
		int[] registeredIds = new int[description.surfaces.Count];

		var points = new Vector2[description.points.Count];
		int index = 0;
		foreach (var point in description.points)
		{
			points[index] = RVOUtils.UnityPosToRVOPos(point);
			index++;
		}
		
		index = 0;
		foreach (var surface in description.surfaces)
		{
			registeredIds[index] = GetNewDynamicObstacleId();
			
			InternalObstacleDescription newDescription = new InternalObstacleDescription();
			newDescription.surface = surface;
			// Every surface's entry shares this one points array.
			newDescription.points = points;
			newDescription.userData = description.userData;

			dynamicObstacles.Add(registeredIds[index], newDescription);
			
			index++;
		}
		
		areDynamicObstaclesDirty = true;
		
		return registeredIds;
	}
	
	int GetNewDynamicObstacleId()
	{
		// Reuses the lowest free id below the maximum, else grows: holding 0 and 2 with max 3
		// gives 1; holding 0, 1 and 2 gives 3 and max becomes 4.
		int newId = -1;
		for (int i = 0; i < dynamicObstacleMaxId; ++i)
		{
			if (!dynamicObstacles.ContainsKey(i))
			{
				newId = i;
				break;
			}
		}
		
		if (newId < 0)
		{
			newId = dynamicObstacleMaxId;
			dynamicObstacleMaxId +=1;
		}
		
		return newId;
	}
	
	public void UnregisterObstacle(int id, bool isStatic = false)
	{
		// Dynamic and static ids overlap numerically, so a static obstacle is named by isStatic;
		// otherwise an id not held as dynamic is treated as static.
		if (!isStatic && dynamicObstacles.ContainsKey(id))
		{
			UnregisterDynamicObstacle(id);
		}
		else
		{
			UnregisterStaticObstacle(id);
		}
	}
	
	void UnregisterStaticObstacle(int id)
	{
		staticObstaclesToDelete.Add(id);
		areStaticObstaclesDirty = true;
	}
	
	void UnregisterDynamicObstacle(int id) 
	{
		dynamicObstacles.Remove(id);
		
		areDynamicObstaclesDirty = true;
	}

	public void RVOFixedUpdate()
	{
		UpdateObstacles();
	}

	public void UpdateObstacles()
	{
		ManageStaticObstacles();
		PutObstaclesToSimulator();
	}
	
	void ManageStaticObstacles()
	{
		// Queued removals run on every update, before the dirty flag decides whether the static
		// set is processed.
		foreach (var obstacleid in staticObstaclesToDelete)
		{
			Simulator.Instance.removeObstacle(obstacleid);
		}
		staticObstaclesToDelete.Clear();
	}

	void PutObstaclesToSimulator()
	{
		if (areStaticObstaclesDirty)
			PutStaticObstaclesToSimulator();
		
		if (areDynamicObstaclesDirty)
			PutDynamicObstaclesToSimulator();
	}
	
	void PutStaticObstaclesToSimulator()
	{
		Simulator.Instance.processObstacles();
		
		areStaticObstaclesDirty = false;
	}
	
	void PutDynamicObstaclesToSimulator()
	{
		// Without RVO nothing is pushed, yet the flag is still cleared.
		if (ApplicationSettings.AllowRVO)
		{
			// Rebuilt from scratch, so every dynamic obstacle gets a new simulator id.
			Simulator.Instance.removeAllDynamicObstacles();
			
			foreach (var dynamicObstacle in dynamicObstacles.Values)
			{
				int surfaceId = RVOSimulator.Instance.AddNewSurface(dynamicObstacle.surface);
				dynamicObstacle.registeredId = Simulator.Instance.addDynamicObstacle(dynamicObstacle.points, surfaceId);
			}
			
			Simulator.Instance.processDynamicObstacles();
		}

		areDynamicObstaclesDirty = false;
	}

	public int GetDynamicObstaclesCount()
	{
		return dynamicObstacles.Count;
	}

	public System.Object GetDynamicObstacleUserDataAt(int index)
	{
		// The index is a position in the dictionary's enumeration, not an id, found by walking the
		// values.
		if (index < 0 || index >= dynamicObstacles.Count)
		{
			return null;
		}

		System.Object result = null;

		foreach (var o in dynamicObstacles.Values)
		{
			if (index == 0)
			{
				result = o.userData;
				break;
			}

			index--;
		}

		return result;
	}
}
