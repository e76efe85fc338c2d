/*
 * Moves an object along a parabolic arc toward a destination. SetDestination builds a local frame
 * whose origin is the current target position and whose x axis points at the destination, then
 * fits parabola coefficients through the origin and the destination in that flat frame using
 * InitialAngle. Each physics step advances a point along the straight line to the destination and
 * lifts it onto the parabola to get the desired position. Each rendered frame steps toward that
 * desired position and projects the result back onto the arc. SetDestination must run before any
 * update, since the updates read the frame and coefficients it fills in.
 */
using UnityEngine;

public class BallisticTrajectoryMover : CustomPhysicsMover
{
	public float MovementSpeed { get; set; }

	public float InitialAngle { get; set; }
	
	public bool ForceLookForward { get; set; }

	/// <summary>
	/// Recomputed on every SetDestination; used with coordSysProps to lift straight-line points
	/// onto the arc.
	/// </summary>
	protected Vector3 parabolaCoefficients;

	protected MathUtils.CoordinateSystemProperties coordSysProps;

	protected Vector3 linearVelocity;

	/// <summary>
	/// Progress along the straight chord, advanced each physics step separately from the arc
	/// position so the lift never feeds back into the straight-line step.
	/// </summary>
	protected Vector3 previousLinearPosition;

	public BallisticTrajectoryMover()
	{
		MovementSpeed = 96.0f;
		InitialAngle = 30f;
		ForceLookForward = true;
	}

	public override void SetDestination(Vector3? dest)
	{
		base.SetDestination(dest);
		
		coordSysProps = new MathUtils.CoordinateSystemProperties();
		coordSysProps.zero = GetTargetPosition();

		Vector3 direction = GetDestination() - coordSysProps.zero;

		Vector3 projectedDirection = new Vector3(direction.x, 0.0f, direction.z);
		// The first rotation turns the horizontal part of the direction onto +x, removing the yaw.
		// The second, applied to the already yawed direction, turns the remaining tilt onto +x, so
		// the destination lies on the frame's x axis.
		coordSysProps.sysRotAroundY = Quaternion.FromToRotation(projectedDirection, Vector3.right);

		direction = coordSysProps.sysRotAroundY * direction;
		coordSysProps.sysRotAroundZ = Quaternion.FromToRotation(direction, Vector3.right);

		coordSysProps.invSysRotAroundZ = Quaternion.Inverse(coordSysProps.sysRotAroundZ);
		coordSysProps.invSysRotAroundY = Quaternion.Inverse(coordSysProps.sysRotAroundY);

		Vector2 destInTransferedSpace = MathUtils.GetPointIn2D(GetDestination(), coordSysProps);

		parabolaCoefficients = MathUtils.GetParabolaCoefficients(Vector2.zero, destInTransferedSpace, InitialAngle);

		// Only the magnitude of this vector is read later. It equals MovementSpeed, or zero when
		// the destination equals the start.
		linearVelocity = direction.normalized * MovementSpeed;
		previousLinearPosition = coordSysProps.zero;
	}

	protected override void UpdatePhysics ()
	{
		float deltaTime = Time.fixedDeltaTime;
		
		Vector3 p1 = previousLinearPosition;

		// MoveTowards caps the step at the remaining distance, so the chord point stops exactly on
		// the destination.
		Vector3 p2 = Vector3.MoveTowards(p1, GetDestination(), linearVelocity.magnitude * deltaTime);
		previousLinearPosition = p2;
		
		p1 = GetPreviousPosition();
		p2 = MathUtils.GetPointOnParabola(p2, parabolaCoefficients, coordSysProps);
		
		SetDesiredPosition(p2);
		
		// The chord between consecutive arc points, rescaled to MovementSpeed. InterpolateMove
		// uses its length as the per-frame step.
		Vector3 velocity = (p2 - p1).normalized * MovementSpeed;
		SetVelocity(velocity);
	}
	
	protected override void InterpolateMove ()
	{
		Vector3 destInBallisticSpace = GetDestination();
		// Once the destination is reached the target position is no longer changed.
		if(!IsDestinationReached())
		{
			destInBallisticSpace = GetTargetPosition();
			
			destInBallisticSpace = Vector3.MoveTowards(destInBallisticSpace, GetDesiredPosition(),
				GetVelocity().magnitude * Time.deltaTime);

			destInBallisticSpace = MathUtils.GetPointOnParabola(destInBallisticSpace, parabolaCoefficients, coordSysProps);
			
			SetTargetPosition(destInBallisticSpace);
		}
		
		if(!IsDestinationReached())
		{
			// Aims one frame's worth of velocity ahead, projected back onto the parabola.
			Vector3 lookPoint = destInBallisticSpace + GetVelocity() * Time.deltaTime;
			lookPoint = MathUtils.GetPointOnParabola(lookPoint, parabolaCoefficients, coordSysProps);
			
			if(ForceLookForward)
			{
				GetTargetTransform().LookAt(lookPoint);
			}
		}
	}
}
