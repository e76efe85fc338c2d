/*
 * Base for movers that compute a desired position in fixed steps and glide toward it every frame.
 * ProcessMove delegates to the subclass's UpdatePhysics, which sets the desired position and
 * velocity. PreProcessMove snaps the object to the last desired position and records it as the
 * previous one. InterpolateMove moves toward the desired position at the velocity's magnitude.
 */
using UnityEngine;

public abstract class CustomPhysicsMover : Mover
{
	protected const float GRAVITY_ACCELERATION = 9.0f;

	private Vector3 velocity;

	private Vector3 previousPosition;
	private Vector3 desiredPosition;

	private Vector3 startPosition;
	private Vector3 startRotation;

	public override void Attach(GameObject targetObject)
	{
		base.Attach(targetObject);

		startPosition = targetObject.transform.position;
		startRotation = targetObject.transform.eulerAngles;

		// Previous and desired positions both start at the attach point with zero velocity, so
		// interpolation stands still until the first UpdatePhysics call.
		SetPreviousPosition(GetTargetPosition());

		SetDesiredPosition(GetTargetPosition());
		SetVelocity(Vector3.zero);
	}
	
	public override bool CanDestinationBeReached()
	{
		return true;
	}

	protected override void InterpolateMove()
	{
		Vector3 newPosition = GetTargetPosition();
		newPosition = Vector3.MoveTowards(newPosition, desiredPosition, velocity.magnitude * Time.deltaTime);

		SetTargetPosition(newPosition);
	}
	
	protected override void PreProcessMove ()
	{
		SetTargetPosition(desiredPosition);
		SetPreviousPosition(desiredPosition);
	}
	
	protected override void ProcessMove ()
	{
		UpdatePhysics();
	}
	
	protected override void FinishMoveProcessing ()
	{
	}

	protected abstract void UpdatePhysics();

	protected void SetDesiredPosition(Vector3 value)
	{
		this.desiredPosition = value;	
	}

	public Vector3 GetDesiredPosition()
	{
		return this.desiredPosition;
	}

	protected void SetPreviousPosition(Vector3 value)
	{
		this.previousPosition = value;	
	}

	public Vector3 GetPreviousPosition()
	{
		return this.previousPosition;
	}

	protected void SetVelocity(Vector3 value)
	{
		this.velocity = value;	
	}

	public override Vector3 GetVelocity()
	{
		return this.velocity;
	}
}
