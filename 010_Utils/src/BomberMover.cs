/*
 * Moves a bomber in a straight line toward its destination at the unit's minimalFlightHeight. A
 * simulated position is stepped once per fixed step, and the visible position is interpolated
 * between steps. ProcessMove chooses a speed that covers the distance in a whole number of fixed
 * steps and computes the next simulated position. PreProcessMove snaps the object to that position
 * and aims it along the velocity. InterpolateMove moves the object forward from the current
 * simulated position by the time elapsed since the last step.
 */
using UnityEngine;


public class BomberMover : Mover
{
	private Vector3 currentSimulationPosition;
	private Vector3 nextSimulationPosition;

	private float simulationSpeed;

	private float timeSinceLastProcess;

	public BomberMover()
	{
	}

	private BomberUnit GetBomber()
	{
		GameObject targetObject = GetTargetObject();
		if (targetObject == null)
		{
			return null;
		}
		return targetObject.GetComponent<BomberUnit>();
	}
	
	public override Vector3 GetVelocity()
	{
		// Recomputed from the current simulated position on every call, so it points at the
		// destination. Its length is the speed chosen in ProcessMove.
		Vector3 direction = (GetDestination() - GetSimulationPosition()).normalized;
		direction = MathUtils.CheckHighPrecision(direction);

		return direction * simulationSpeed;
	}

	protected override void InterpolateMove ()
	{
		timeSinceLastProcess += Time.deltaTime;
		// Clamping to one fixed step keeps the interpolated position from running past the next
		// simulated position when frames lag.
		if(timeSinceLastProcess > Time.fixedDeltaTime)
		{
			timeSinceLastProcess = Time.fixedDeltaTime;
		}
		
		Vector3 newPosition = currentSimulationPosition + GetVelocity() * timeSinceLastProcess;
		SetTargetPosition(newPosition);
	}
	
	protected override void PreProcessMove ()
	{
		SetTargetPosition(nextSimulationPosition);
		currentSimulationPosition = nextSimulationPosition;
		
		GetTargetTransform().LookAt(nextSimulationPosition + GetVelocity());
	}
	
	protected override void ProcessMove ()
	{
		BomberUnit bomber = GetBomber();
		
		float distance = Vector3.Distance(GetDestination(), GetTargetPosition());
		distance = MathUtils.CheckHighPrecision(distance);

		// The step count is rounded up. For example, distance 10, Speed 4 and a fixed step of 0.5
		// give 5 steps at speed 4. With Speed 3, the count of 6.67 becomes 7 and the speed becomes
		// 10 / 3.5 ≈ 2.86, so the last step lands exactly on the destination.
		float frameCount = distance / bomber.Speed / Time.fixedDeltaTime;
		if(frameCount > Mathf.Floor(frameCount))
		{
			frameCount = Mathf.FloorToInt(frameCount) + 1;
		}

		simulationSpeed = frameCount > 0 ? distance / (frameCount * Time.fixedDeltaTime) : 0f;

		nextSimulationPosition = currentSimulationPosition + GetVelocity() * Time.fixedDeltaTime;
	}

	protected override void FinishMoveProcessing ()
	{
		timeSinceLastProcess = 0.0f;
	}
	
	public override Vector3 GetSimulationPosition()
	{
		return currentSimulationPosition;
	}
	
	public override Quaternion GetSimulationRotation()
	{
		return Quaternion.FromToRotation(Vector3.forward, GetVelocity().normalized);
	}
	
	public override bool CanDestinationBeReached()
	{
		return true;
	}
	
	public override void SetDestination(Vector3? dest)
	{
		base.SetDestination(dest);

		nextSimulationPosition = currentSimulationPosition = GetTargetPosition();
	}

	public override Vector3 GetTargetPosition()
	{
		Vector3 targetPosition = base.GetTargetPosition();
		// Both target position and destination are forced to minimalFlightHeight, so every
		// distance and direction here is horizontal at that level.
		targetPosition.y = GetBomber().minimalFlightHeight;
		
		return targetPosition;
	}

	public override Vector3 GetDestination()
	{
		Vector3 destination = base.GetDestination();
		destination.y = GetBomber().minimalFlightHeight;
		
		return destination;
	}
}
