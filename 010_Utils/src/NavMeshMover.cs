using System;
using UnityEngine;

/// <summary>
/// Mover that calculates path to target using standard Unity system for AI
/// </summary>
public class NavMeshMover : PathFindingMover
{
	/// <summary>
	/// Upper bound on how much speed raises the agent's avoidance priority.
	/// </summary>
	private const int MAX_AVOIDANCE_PRIORITY_DELTA = 5;
	
	/// <summary>
	/// Reference to NavAgent that controls direction of flight using standard Unity mechanisms for pathfinding 
	/// </summary>
	private NavMeshAgent agent;

	/// <summary>
	/// Original avoidance priority of NavMeshAgent
	/// </summary>
	private int defaultAvoidancePriority;

	protected bool destinationIsReachable;

	public NavMeshMover ()
	{
	}

	#region Management API

	/// <summary>
	/// Requires a NavMeshAgent on the unit; its radius becomes the mover's size and its starting
	/// priority the base for later changes.
	/// </summary>
	public override void Attach (GameObject targetObject)
	{
		base.Attach(targetObject);
		
		// get navigation nav agent to control movement 
		agent = GetTargetObject().GetComponent<NavMeshAgent>();

		// check that controlled unit has attached NavMeshAgent
		if (agent == null)
		{
			throw new Exception("DynamicGameObject must have NavMeshAgent component to contain NavMeshMover");
		}

		defaultAvoidancePriority = agent.avoidancePriority;
		SetSize(agent.radius);
		agent.enabled = true;
	}

	public override void Detach ()
	{
		base.Detach();
		
		// switch off and other resources must be released correctly before
		agent.enabled = false;
	}

	public override void SetDestination(Vector3? dest)
	{
		// A zero vector is treated as no destination.
		if (dest == Vector3.zero && dest != null)
		{
			dest = null;	
		}
		if (dest != null)
		{
			// Checks the bit for the "Air" area in the walkable mask, so flying agents snap
			// destinations into the air and others onto terrain.
			if (((agent.walkableMask >> NavMesh.GetNavMeshLayerFromName("Air")) & (1 << 0)) == 1)
			{
				dest = BattleControllers.GetTerrainController().SamplePointOnAir(dest.Value);
			}
			else
			{
				dest = BattleControllers.GetTerrainController().SamplePointOnTerrain(dest.Value);
			}
		}
		
		base.SetDestination(dest);
		FinishSetDestination();
	}
	
	/// <summary>
	/// Reachability and priority are worked out right after the path is set, since both read the
	/// agent's path end.
	/// </summary>
	protected void FinishSetDestination()
	{
		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(GetTargetPosition(), GetDestination(), agent.walkableMask, path);
		agent.SetPath(path);
		
		destinationIsReachable = CheckIfDestinationCanBeReached();
		agent.avoidancePriority = CalculateAvoidancePriority();
	}

	protected bool CheckIfDestinationCanBeReached()
	{
		bool result = true; 
		
		float dstToPathEnd2D = MathUtils.DistanceInPlane(GetDestination(), agent.pathEndPosition, MathUtils.CartesianPlane.XZ);
		// A path ending more than 0.1 units short of the goal only fails if no path can be found
		// at all.
		if (dstToPathEnd2D > MINIMAL_DISTANCE_TO_DESTINATION)
		{
			NavMeshPath path = new NavMeshPath();
			
			// check that there is no path to destination
			if (!NavMesh.CalculatePath(GetTargetPosition(), GetDestination(), agent.walkableMask, path))
			{
				result = false; 
			}
		}
		
		return result;
	}

	public override bool IsDestinationReached()
	{
		bool result = true;
		// A disabled agent counts as arrived.
		if (agent.enabled)
		{
			// calculate distance to end of path
			float dstToPathEnd2D = MathUtils.DistanceInPlane(agent.pathEndPosition, GetTargetPosition(), MathUtils.CartesianPlane.XZ);
			// calculate distance to trully desired position
			result = dstToPathEnd2D <= MINIMAL_DISTANCE_TO_DESTINATION;
		}
		return result;
	}

	public override bool CanDestinationBeReached()
	{
		return destinationIsReachable;
	}

	#endregion

	#region Mover's Movement

	protected override void InterpolateMove ()
	{
	}

	protected override void PreProcessMove()
	{
	}

	protected override void ProcessMove()
	{
		// calculate avoidance priority
		int avdPrio = CalculateAvoidancePriority();
		// set calculated avoidance priority
		agent.avoidancePriority = avdPrio; 
	}

	protected override void FinishMoveProcessing()
	{
	}

	public override Vector3 GetVelocity ()
	{
		return agent.velocity;
	}
	
	protected int CalculateAvoidancePriority ()
	{
		int avdPrio;
		if (IsDestinationReached())
		{
			avdPrio = 0;
		}
		else
		{
			// Priority rises with speed relative to top speed; base 50 at full speed gives 55, and
			// arrived units get 0.
			avdPrio = (int)(defaultAvoidancePriority + MAX_AVOIDANCE_PRIORITY_DELTA * agent.velocity.magnitude / agent.speed);
		}
		return avdPrio;
	}

	#endregion
}
