/*
 * Flies a fighter at its unit's maximal flight height, either chasing target 0 on the XZ plane
 * (Following, the starting state) or cruising straight along movementDirection (Moving). In each
 * fixed cycle, PreProcessMove commits the position computed in the previous cycle, faces along the
 * velocity and applies the dive; ProcessMove picks the state and computes the next position;
 * FinishMoveProcessing resets the frame timer. Between fixed steps, InterpolateMove extrapolates
 * from the committed position. Height and pitch come from a DiveController, so SetDiveParameters
 * must be called before the first update.
 */
using UnityEngine;

public class FighterMover : Mover
{
    private enum InternalState
    {
        Moving,
        Following
    }

    /// <summary>
    /// The position committed at the start of the current fixed cycle, and the one computed for the
    /// next cycle; InterpolateMove extrapolates from the first.
    /// </summary>
    private UnityEngine.Vector3 currentSimulationPosition;
    private UnityEngine.Vector3 nextSimulationPosition;

	private float simulationSpeed;

	/// <summary>
	/// Frame time since the last fixed cycle; FinishMoveProcessing resets it and InterpolateMove
	/// caps it at fixedDeltaTime.
	/// </summary>
	private float timeSinceLastProcess;

	private Vector3 movementDirection;

	/// <summary>
	/// The last simulated position of the victim, kept for the dive controller after the fighter
	/// switches to Moving.
	/// </summary>
	private Vector3 cachedTargetPosition;

    private InternalState mState;

	private DiveController diveController;

    public FighterMover()
    {
		movementDirection = Vector3.forward;
		cachedTargetPosition = Vector3.zero;

        // waiting for new destination 
        SwitchToFollowing();
    }

	public void SetInitialMovementDirection(Vector3 direction)
	{
		movementDirection = direction.normalized;
	}

	public void SetDiveParameters(DiveController.DiveParameters parameters) {
		diveController = new DiveController(parameters);
	}

    private FighterUnit GetFighter()
    {
        UnityEngine.GameObject unitObj = GetTargetObject();

        if (unitObj == null)
        {
            return null;
        }

        return unitObj.GetComponent<FighterUnit>();
    }

	public override Vector3 GetVelocity()
	{
		Vector3 velocity = Vector3.zero;

		// The movement depends on state 
		switch (mState)
		{
			case InternalState.Following:
				FighterUnit fighterUnit = GetFighter();
				ObvoNexGameObject victim = fighterUnit.GetTarget(0);
				Vector3 simPos = fighterUnit.GetSimulationPosition();
				simPos.y = 0;
				Vector3 vicSimPos = victim.GetSimulationPosition();
				vicSimPos.y = 0;
				// Direction is taken only in XZ, so height differences do not slow the chase; this
				// state needs target 0 to exist.
				velocity = MathUtils.CheckHighPrecision((vicSimPos - simPos).normalized) * simulationSpeed;
				break;
			
			case InternalState.Moving:
				velocity = movementDirection * simulationSpeed;
				break;
			}

		return velocity;
	}

	#region Move Step Processing

	protected override void InterpolateMove () 
	{
		// prevent high simulation speed after long freezes
		timeSinceLastProcess += Time.deltaTime;
		// The cap keeps the fighter from jumping more than one fixed step ahead after a long
		// frame.
		if (timeSinceLastProcess > Time.fixedDeltaTime)
		{
			timeSinceLastProcess = Time.fixedDeltaTime;
		}

		// set target position
		Vector3 position = currentSimulationPosition + GetVelocity() * timeSinceLastProcess;
		SetTargetPosition(position);

		// process diving
		DiveController.DiveStatus diveStatus = new DiveController.DiveStatus(cachedTargetPosition, GetFighter().GetObjectPosition(), movementDirection);
		DiveController.DiveResult diveResult = diveController.ProcessDive(diveStatus);
		
		ApplyDiveResult(diveResult);
	}

	protected override void PreProcessMove()
	{
		// Commits the position planned by the previous ProcessMove before the new one is computed.
		SetTargetPosition(nextSimulationPosition);
		currentSimulationPosition = nextSimulationPosition;

		// set rotation
		GetTargetTransform().LookAt(nextSimulationPosition + GetVelocity());

		// process diving
		DiveController.DiveStatus diveStatus = new DiveController.DiveStatus(cachedTargetPosition, currentSimulationPosition, movementDirection);
		DiveController.DiveResult diveResult = diveController.ProcessDive(diveStatus);
		
		ApplyDiveResult(diveResult);
	}

	protected override void ProcessMove()
	{
		ProcessStates();
	}

	protected override void FinishMoveProcessing()
	{
		timeSinceLastProcess = 0;
	}

	#endregion

	#region Public API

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

		// Both positions start from the transform position at flight height, so the next
		// PreProcessMove does not jump.
		nextSimulationPosition = currentSimulationPosition = GetTargetPosition();	}

	public override Vector3 GetTargetPosition()
	{
		Vector3 position = base.GetTargetPosition();

		// update height from unit
		position.y = GetFighter().maximalFlightHeight;
		
		return position;
	}

	public override Vector3 GetDestination()
	{
		Vector3 destination = base.GetDestination();

		// update height from unit
		destination.y = GetFighter().maximalFlightHeight;

		return destination;
	}

	/// <summary>
	/// A fighter has no fixed goal, so its destination counts as reached only once it leaves the
	/// terrain bounds widened by 0.5 on each side in X and Z; for example, an x range of -100..100
	/// becomes -100.5..100.5.
	/// </summary>
	public override bool IsDestinationReached()
	{
		// There is no restrictions on plane's destination except the map bounds
		var bounds = BattleControllers.GetTerrainController().GetExtendedTerrainBounds();

		// Extend terrain bounds with a granulation step for X and Z axes
		var step = 1.0f;
		var ext = bounds.extents;
		ext.x += step / 2;
		ext.z += step / 2;
		bounds.extents = ext;

		return currentSimulationPosition.x < bounds.min.x || currentSimulationPosition.x > bounds.max.x ||
			   currentSimulationPosition.z < bounds.min.z || currentSimulationPosition.z > bounds.max.z;
	}

	#endregion

	private void ProcessStates()
	{
		switch (mState)
		{
			case InternalState.Moving:
				ProcessMoving();
				break;

			case InternalState.Following:
				ProcessFollowing();
				break;
		}
	}

	private void ProcessMoving()
	{
		CalculateNextMovingParameters();
	}

	private void ProcessFollowing()
	{
        // Losing the target or reaching it drops the fighter into Moving, which continues along
        // the last movementDirection within the same step.
        if (!GetFighter().HasTarget(0, true))
        {
			SwitchToMoving();
			ProcessMoving();
			return;
		}

		if (GetDistanceToVictim() == 0)
		{
			SwitchToMoving();
			ProcessMoving();
			return;
		}

		CalculateNextFollowingParameters();
	}

	private void SwitchToMoving()
	{
		mState = InternalState.Moving;
	}

	private void SwitchToFollowing()
	{
		mState = InternalState.Following;
	}

	#region Calculation

	private void CalculateNextFollowingParameters()
	{
        FighterUnit fighterUnit = GetFighter();
        ObvoNexGameObject victim = fighterUnit.GetTarget(0);

		cachedTargetPosition = victim.GetSimulationPosition(); 

		// determine actual distance
		float distance = MathUtils.CheckHighPrecision(MathUtils.DistanceInPlane(victim.GetSimulationPosition(), GetTargetPosition(), MathUtils.CartesianPlane.XZ));

		// determine simulation count
		float simulationCount = distance / fighterUnit.Speed / Time.fixedDeltaTime;
		// determine simulation speed
		if (simulationCount > Mathf.Floor(simulationCount))
		{
			// Rounding the step count up makes the fighter cover the distance in a whole number of
			// fixed steps at no more than its Speed: distance 10, Speed 30 and fixedDeltaTime 0.02
			// give 16.67, so 17 steps at 10 / 0.34 ≈ 29.4.
			simulationCount = Mathf.FloorToInt(simulationCount) + 1;
		}
		// A zero distance gives zero steps and zero speed instead of a division by zero.
		this.simulationSpeed = simulationCount > 0 ? distance / (simulationCount * Time.fixedDeltaTime) : 0;

		// determine next position
		nextSimulationPosition = currentSimulationPosition + GetVelocity() * Time.fixedDeltaTime;

		// determine movement direction
		movementDirection = (nextSimulationPosition - currentSimulationPosition).normalized;
	}

	private void CalculateNextMovingParameters()
	{
		FighterUnit fighterUnit = GetFighter();

		// determine simulation speed
		this.simulationSpeed = fighterUnit.Speed;

		// determine next position
		nextSimulationPosition = currentSimulationPosition + GetVelocity() * Time.fixedDeltaTime;

		// determine movement direction
		movementDirection = (nextSimulationPosition - currentSimulationPosition).normalized;
	}

	private float GetDistanceToVictim()
	{
		FighterUnit fighterUnit = GetFighter();
        ObvoNexGameObject victim = fighterUnit.GetTarget(0);

		float dstToVictim = MathUtils.CheckPrecision(MathUtils.DistanceInPlane(victim.GetSimulationPosition(), GetTargetPosition(), MathUtils.CartesianPlane.XZ));

		return dstToVictim;
	}

	/// <summary>
	/// Sets height to maximalFlightHeight plus the dive shift, keeping x and z from the own
	/// transform, and sets the tilt root's local X angle to the dive rotation.
	/// </summary>
	private void ApplyDiveResult(DiveController.DiveResult diveResult)
	{
		FighterUnit fighterUnit = GetFighter();

		Transform ownTf = fighterUnit.components.ownTf;
		Vector3 localPosition = ownTf.localPosition;
		localPosition.y = fighterUnit.maximalFlightHeight + diveResult.Shift;
		ownTf.position = localPosition;

		ownTf = fighterUnit.GetTiltRootTransform();
		Vector3 localRotation = ownTf.localEulerAngles;
		localRotation.x = diveResult.Rotation;
		ownTf.localEulerAngles = localRotation;
	}

	#endregion
}
