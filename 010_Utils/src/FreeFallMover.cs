/*
 * Speeds a body toward its destination: each fixed step adds downward gravity of 9 ×
 * gravityMultiplier times fixedDeltaTime to the velocity, then moves the previous position
 * straight toward the destination by that speed, never past it.
 */
using UnityEngine;

public class FreeFallMover : CustomPhysicsMover
{
	protected readonly Vector3 gravityVelocity;

	public FreeFallMover (float gravityMultiplier = 1)
	{
		gravityVelocity = Vector3.down * 9.0f * gravityMultiplier;
	}
	
	protected override void UpdatePhysics()
	{
		// calculate time elapsed
		float elapsedTime = Time.fixedDeltaTime;

		// calculate velocity
		Vector3 velocity = GetVelocity();
		velocity += gravityVelocity * elapsedTime;
		SetVelocity(velocity);

		// update position
		Vector3 position = GetPreviousPosition();
		position = Vector3.MoveTowards(position, GetDestination(), velocity.magnitude * elapsedTime);
		SetDesiredPosition(position);

	}
}
