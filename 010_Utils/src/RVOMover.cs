/*
 * Moves an object through its RVOAgent component: destinations are handed to the agent, and
 * velocity, position and rotation are read back from it, so the base class's move hooks are left
 * empty. Attach must run before any other call, because every method uses the agent found there.
 */
using UnityEngine;

public class RVOMover : PathFindingMover
{
	private RVOAgent agent;
	
	public RVOMover()
	{
		
	}
	
	/// <summary>
	/// Throws if the object has no RVOAgent; the mover's size is taken from the agent radius.
	/// </summary>
	public override void Attach(GameObject targetObject)
	{
		base.Attach(targetObject);
		
		agent = GetTargetObject().GetComponent<RVOAgent>();
		if (agent == null)
		{
			throw new System.Exception("DynamicGameObject must have RVOAgent component to contain RVOMover");
		}
		
		SetSize(agent.Radius);
		
		agent.UpdateAgentWithObject();
		agent.enabled = true;
	}
	
	public override void Detach()
	{
		base.Detach();
		
		agent.enabled = false;
	}
	
	public override void SetDestination(Vector3? dest)
	{
		Vector3? finalPathPoint = null;
		// Vector3.zero is treated like null: both clear the destination, and base.SetDestination
		// then receives null.
		if (dest != Vector3.zero && dest.HasValue)
		{
			agent.Destination = dest.Value;
			
			finalPathPoint = agent.FinalPathPoint;
			if (finalPathPoint.HasValue)
			{
				// The agent's final path point is projected onto air or terrain, depending on the
				// surface id, before it reaches the base.
				finalPathPoint = GetRealDestination(finalPathPoint.Value, agent.SurfaceId);
			}
		}

		base.SetDestination(finalPathPoint);
	}

	public override void SetDestination(Vector3? dest, WorldGranulationController.GranulationResultQualityPredicate qualityPredicate = null, object userData = null)
	{
		if (dest != Vector3.zero && dest.HasValue)
		{
			WorldGranulationController granulator = BattleControllers.GetWorldGranulationController();

			Vector3 calculatedPosition = dest.Value;
			// The requested point is first adjusted by the granulation controller for this agent's
			// surface and radius; the agent only gets a new destination when that result differs
			// from its current one.
			calculatedPosition = granulator.CalculatePosition(calculatedPosition, agent.SurfaceId, agent.Radius, agent.gameObject, qualityPredicate, userData);
			if (calculatedPosition != agent.Destination)
			{
				agent.Destination = calculatedPosition;
			}

			Vector3? finalPathPoint = agent.FinalPathPoint;
			// When the agent has a final path point, the base receives the granulated position;
			// otherwise it receives null.
			if (finalPathPoint.HasValue)
			{
				finalPathPoint = GetRealDestination(calculatedPosition, agent.SurfaceId);
				base.SetDestination(calculatedPosition);
			}
			else
			{
				base.SetDestination(finalPathPoint);
			}
		}
		else
		{
			base.SetDestination((Vector3?)null);
		}
	}
	
	/// <summary>
	/// Runs the same granulation as SetDestination but changes nothing on the agent; zero or null
	/// input gives null.
	/// </summary>
	public override Vector3? TestDestination(Vector3? dest, WorldGranulationController.GranulationResultQualityPredicate qualityPredicate = null, object userData = null)
	{
		if (dest != Vector3.zero && dest.HasValue)
		{
			WorldGranulationController granulator = BattleControllers.GetWorldGranulationController();
			dest = granulator.CalculatePosition(dest.Value, agent.SurfaceId, agent.Radius, agent.gameObject, qualityPredicate, userData);
		}
		else
		{
			dest = null;
		}

		return dest;
	}
	
	private Vector3 GetRealDestination(Vector3 destination, string surfaceId)
	{
		Vector3 realDestination;
		
		if (surfaceId.Equals("Air"))
		{
			realDestination = BattleControllers.GetTerrainController().SamplePointOnAir(destination);
		}
		else
		{
			realDestination = BattleControllers.GetTerrainController().SamplePointOnTerrain(destination);
		}
		
		return realDestination;
	}
	
	/// <summary>
	/// A disabled agent, such as after Detach, counts as arrived. Otherwise only the horizontal XZ
	/// distance is compared, so height differences are ignored.
	/// </summary>
	public override bool IsDestinationReached()
	{
		bool result = true;
		
		if (agent.enabled)
		{
			float distToDest = MathUtils.DistanceInPlane(agent.Destination, GetTargetPosition(), MathUtils.CartesianPlane.XZ);
			result = distToDest <= MINIMAL_DISTANCE_TO_DESTINATION;
		}
		
		return result;
	}
	
	public override bool CanDestinationBeReached()
	{
		return true;
	}
	
	protected override void InterpolateMove()
	{
	}
	
	protected override void PreProcessMove()
	{
	}
	
	protected override void ProcessMove()
	{
	}
	
	protected override void FinishMoveProcessing()
	{
	}
	
	public override Vector3 GetVelocity()
	{
		return agent.FixedVelocity;
	}
	
	public override Vector3 GetSimulationPosition()
	{
		return agent.FixedPosition;
	}

	public override Quaternion GetSimulationRotation()
	{
		return agent.WorldRotation;
	}
}
