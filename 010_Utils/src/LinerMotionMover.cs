using UnityEngine;

/// <summary>
/// Moves straight toward the destination, speeding up by acceleration per second until
/// max_velocity.
/// </summary>
public class LinerMotionMover : CustomPhysicsMover
{
	private float acceleration;
	private float max_velocity;
	
	private bool alwaysLookForward;
	
	public LinerMotionMover ()
	{
		// With both values zero the unit never moves until they are set.
		acceleration = 0;
		max_velocity = 0;
	}

	public void SetMaxVelocity (float _max_velocity)
	{
		max_velocity = _max_velocity;
	}

	public void SetAcceleration (float _acceleration)
	{
		acceleration = _acceleration;
	}
	
	public void SetAlwaysLookForward(bool value)
	{
		alwaysLookForward = value;
	}

	protected override void UpdatePhysics ()
	{
		// calculate elapsed time for update
		float elapsedTime = Time.fixedDeltaTime;

		// calculate source point
		Vector3 src = GetPreviousPosition();
		Vector3 dst = GetDestination();

		// velocity
		Vector3 velocity = GetVelocity();

		// calculate velocity
		float newVelocity = velocity.magnitude + acceleration * elapsedTime;

		// calculate direction to destination
		Vector3 direction = dst - src;
		// The direction is taken again each step, so a moved destination bends the path.
		direction.Normalize();

		// calculate new velocity vector
		if (newVelocity < max_velocity) {
			velocity = direction * newVelocity;
		} else {
			velocity = direction * max_velocity;
		}

		// set the calculate velocity
		SetVelocity(velocity);

		// calculate new position = a * t + x0
		src = Vector3.MoveTowards(src, dst, (velocity * elapsedTime).magnitude);
		SetDesiredPosition (src);

		if (alwaysLookForward) {
			// calculate rotation
			GetTargetTransform().LookAt(GetDestination());
		}
	}
}
