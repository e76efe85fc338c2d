/*
 * Scene driver that connects RVOAgent components and the obstacle manager to the avoidance
 * simulator. Each fixed step, CallFixedUpdate updates obstacles, lets every agent update its path,
 * copies agent settings, position and preferred velocity into the simulator, steps it when RVO is
 * on and copies the results back; CallPreFixedUpdate takes the agents' interpolated poses and
 * Update interpolates them each frame. Agents are keyed by the id the simulator returned, and
 * surface names map to indices by list position. Initialization runs once, setting the time step,
 * static obstacles per navigation layer and a subscription that clears all paths when a navigation
 * surface changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RVOSimulator : MonoBehaviour {

	protected class ObstacleLayerData
	{
		public string name;
		public int layersMask;
	};
	
	/// <summary>
	/// Weak so the static field does not keep the component alive; OnDestroy clears it.
	/// </summary>
	static WeakReference instanceRef;

	Dictionary<int, RVOAgent> agents = new Dictionary<int, RVOAgent>();

	List<string> surfaces = new List<string>();

	bool isInitialized = false;

	public static RVOSimulator Instance
	{
		get
		{
			if (instanceRef != null && instanceRef.IsAlive)
			{
				return instanceRef.Target as RVOSimulator;
			}

			// With no live instance held, finds one in the scene and initializes it.
			var instance = FindObjectOfType<RVOSimulator>();
			if (instance == null)
			{
				return null;
			}

			instance.Initialize();

			return instance;
		}
	}

	protected ObstacleLayerData[] obstacleLayersData;

	void Start () 
    {
		Initialize();
	}

	void OnDestroy()
	{
		DebugExtension.Log("RVOSimulator.OnDestroy: Clear simulator");
		// Unsubscribing from navigation layers happens only while battle controllers are still
		// initialized.
		RVOObstacleManager.Deinit();
		if(BattleControllers.IsInited())
		{
			foreach(var layerName in ApplicationSettings.NavigationLayersToProcess)
			{
				ZalranexNavigation.Instance.GetNavigationForLayer(layerName).NavigationSurfaceChangedObserver.UnSubscribe(OnNavigationSurfaceChanged);
			}
		}
		Simulator.Instance.DeInitialize();
		instanceRef = null;
	}

    public void CallPreFixedUpdate()
    {
        var keys = agents.Keys;
        foreach (int key in keys)
        {
            var agent = agents[key];
            agent.RVOPreFixedUpdate();
        }
    }

	public void CallFixedUpdate()
	{
        RVOObstacleManager.Instance.RVOFixedUpdate();

        // Agents update their paths before their data is copied in, so the preferred velocity
        // reflects this step's corner.
        var keys = agents.Keys;
		foreach (int key in keys)
		{
			var agent = agents[key];
			agent.RVOFixedUpdate();
		}

        // Data is pushed and read back even with RVO off; then PutDataToAgent computes positions
        // itself.
        GetDataFromAgents();
		if (ApplicationSettings.AllowRVO)
		{
			Simulator.Instance.doStep();
		}
        PutDataToAgents();
	}

    void Update()
    {
        if (!BattleControllers.AreUpdatesEnabled)
            return;

        var keys = agents.Keys;
        foreach (int key in keys)
        {
            var agent = agents[key];
            agent.RVOUpdate();
        }
    }

	/// <summary>
	/// Pushes one agent's current data, found by reference, outside the fixed step.
	/// </summary>
	public void UpdateSimulatorAgent(RVOAgent agent)
	{
		foreach (int key in agents.Keys)
		{
			RVOAgent currentAgent = agents[key];
			if (currentAgent == agent)
			{
				GetDataFromAgent(key);
			}
		}
	}
	
	protected void GetDataFromAgent(int agentId)
	{
		RVOAgent agent = agents[agentId];

		int priority = agent.Priority;
		Simulator.Instance.setAgentPriority(agentId, priority);

		float radius = agent.Radius;
		Simulator.Instance.setAgentRadius(agentId, radius);

		float maxSpeed = agent.MaxSpeed;
		Simulator.Instance.setAgentMaxSpeed(agentId, maxSpeed);
		
		Vector3 currentPosition = agent.FixedPosition;
		Vector2 rvoCurrentPosition = RVOUtils.UnityPosToRVOPos(currentPosition);
		Simulator.Instance.setAgentPosition(agentId, rvoCurrentPosition);
		
		Vector3 prefVelocity = agent.GetPrefVelocity();
		Vector2 rvoPrefVelocity = RVOUtils.UnityPosToRVOPos(prefVelocity);
		Simulator.Instance.setAgentPrefVelocity(agentId, rvoPrefVelocity);
	}
	
	protected void GetDataFromAgents()
	{
		foreach (int agentId in agents.Keys)
		{
			GetDataFromAgent(agentId);
		}
	}
	
	protected void PutDataToAgent(int agentId)
	{
		RVOAgent agent = agents[agentId];

		if (ApplicationSettings.AllowRVO)
		{
			Vector2 simPosition = Simulator.Instance.getAgentPosition(agentId);
			Vector3 unitySimPosition = RVOUtils.RVOPosToUnityPos(simPosition, 0.0f);
			agent.SimulatedPosition = unitySimPosition;

			Vector2 simVelocity = Simulator.Instance.getAgentVelocity(agentId);
			Vector3 unitySimVelocity = RVOUtils.RVOPosToUnityPos(simVelocity, 0f);
			agent.FixedVelocity = unitySimVelocity;
			agent.CalculateEndParams(unitySimVelocity);
		}
		else
		{
			Vector3 currentPosition = agent.FixedPosition;

			// Without RVO the agent moves by its preferred velocity for one time step, and
			// CalculateEndParams receives that displacement.
			Vector3 simulatedPosition = agent.GetPrefVelocity() * GetSimulationDeltaTime();
			simulatedPosition.y = 0;
			agent.SimulatedPosition = currentPosition + simulatedPosition;
			Vector3 prefVelocity = agent.GetPrefVelocity();
			prefVelocity.y = 0;
			agent.FixedVelocity = prefVelocity;
			agent.CalculateEndParams(simulatedPosition);
		}
	}

	protected void PutDataToAgents()
	{
		foreach (int agentId in agents.Keys)
		{
			PutDataToAgent(agentId);
		}
	}

	protected void Initialize()
	{
		if(isInitialized)
		{
			return;
		}

		isInitialized = true;

		// Initializing a second component while the first is still registered throws.
		if(instanceRef == null)
		{
			instanceRef = new WeakReference(this);
		}
		else
		{
			throw new Exception("Only one instance of RVOSimulator is allowed");
		}

		// The simulator step equals Unity's fixed step, which CalculateEvenSpeed reads back
		// through GetSimulationDeltaTime.
		Simulator.Instance.setTimeStep(Time.fixedDeltaTime);
		
		Simulator.Instance.setAgentDefaults(1.0f, 20, 1.0f,1.0f, 1.0f, 0.0f, new Vector2(0.0f, 0.0f));

		foreach (var layerName in ApplicationSettings.NavigationLayersToProcess)
		{
			ZalranexNavigation.Instance.GetNavigationForLayer(layerName).NavigationSurfaceChangedObserver.Subscribe(OnNavigationSurfaceChanged);
		}

		InitializeObstacleLayers();

		for (int index = 0; index < obstacleLayersData.Length; index++)
		{
			InitializeObstacles(obstacleLayersData[index]);
		}

		// Pushes the just registered static obstacles into the simulator.
		RVOObstacleManager.Instance.UpdateObstacles();
	}
	
	protected void InitializeObstacleLayers()
	{
		string[] layerNames = ApplicationSettings.NavigationLayersToProcess;
		int[] layers = new int[layerNames.Length];
		for (int i = 0; i < layerNames.Length; i++)
		{
			// Each navigation layer name becomes a layer, then a mask, stored per layer in
			// obstacleLayersData.
			layers[i] = NavMeshUtils.LayerNameToLayer(layerNames[i]);
		}
		
		int[] layerMasks = new int[layers.Length];
		for (int i = 0; i < layers.Length; i++)
		{
			layerMasks[i] = NavMeshUtils.LayerToLayersMask(layers[i]);
		}

		obstacleLayersData = new ObstacleLayerData[layerNames.Length];
		for (int i = 0; i < obstacleLayersData.Length; i++)
		{
			obstacleLayersData[i] = new ObstacleLayerData();
			obstacleLayersData[i].name = layerNames[i];
			obstacleLayersData[i].layersMask = layerMasks[i];
		}
	}
	
	protected void InitializeObstacles(ObstacleLayerData layerData)
	{
		var layerContours = ContoursController.Instance.GetContoursForNavigationLayer(layerData.name);
		if (ApplicationSettings.AllowRVO)
		{
			// Each contour becomes a static obstacle on its layer's surface, only when RVO is
			// enabled.
			for (int i = 0; i < layerContours.Count; i++)
			{
				RVOObstacleManager.ObstacleDescription description = new RVOObstacleManager.ObstacleDescription();
				description.points = layerContours[i];
				description.surfaces = new string[] { layerData.name };
				description.isStatic = true;

				RVOObstacleManager.Instance.RegisterObstacle(description);
			}
		}
	}

	public void RegisterAgent(RVOAgent agent)
	{
		// An already registered agent is ignored; the simulator id becomes the dictionary key.
		if (!agents.ContainsValue(agent))
		{
			Vector2 rvoPosition = RVOUtils.UnityPosToRVOPos(agent.Position);

			int simulatorId = Simulator.Instance.addAgent(rvoPosition);
			agents.Add(simulatorId,agent);

			int surfaceId = AddNewSurface(agent.SurfaceId);
			Simulator.Instance.setAgentSurface(simulatorId, surfaceId);
		}
	}

	public void UnregisterAgent(RVOAgent agent)
	{
		// Linear search by reference for the agent's simulator id.
		int id = -1;
		foreach (var key in agents.Keys)
		{
			RVOAgent currentAgent = agents[key];
			if (currentAgent == agent)
			{
				id = key;
				break;
			}
		}

		Simulator.Instance.removeAgent(id);
		agents.Remove(id);
	}

	public float GetSimulationDeltaTime()
	{
		return Simulator.Instance.getTimeStep();
	}

	public int AddNewSurface(string surfaceIdString)
	{
		// Surface ids are list positions: with only "0" held, "Air" is added and gets 1, and later
		// calls with "Air" return 1 again.
		int newId = GetSurfaceIndex(surfaceIdString);
		if (newId < 0)
		{
			newId = surfaces.Count;
			surfaces.Add(surfaceIdString);
		}
		return newId;
	}
	
	public int GetSurfaceIndex(string surfaceIdString)
	{
		return surfaces.IndexOf(surfaceIdString);
	}

	void OnNavigationSurfaceChanged()
	{
		// Dropping every path makes each agent repath at its next fixed step.
		foreach (int agentId in agents.Keys)
		{
			RVOAgent agent = agents[agentId];
			agent.ClearPath();
		}
	}
}
