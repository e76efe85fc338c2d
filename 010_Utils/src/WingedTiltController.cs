/*
 * Banks an air unit's TiltRoot child about its Z axis while turning: each update sets a target
 * bank angle from the mover's velocity and the unit's heading, then lets the rotator move toward
 * it. SetComponents must run first to find TiltRoot and build the rotator.
 */
using UnityEngine;
using System;

public class WingedTiltController : AirTiltController
{
	protected const float TILT_ANGLE_LIMIT = 45f;


	public WingedTiltController() { }


	public Transform TiltRootTf { get; protected set; }


	protected GameObjectRotator zRotator;


	public override void SetComponents( DgoComponentsContainer components )
	{
		base.SetComponents( components );
		TiltRootTf = components.rootTf.FindChild( "TiltRoot" );
		zRotator = new GameObjectRotator( TiltRootTf, MathUtils.CartesianAxis.ZAxis );
	}
	
	
	public float HorizontalTiltAngularVelocity
	{
		get { return zRotator.AngularVelocity; }
		set { zRotator.AngularVelocity = value; }
	}

	public override void Update()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		CheckTiltAngle();
		ProcessTilt();
	}


	public override void PreFixedUpdate()
	{
		if (!ApplicationSettings.AllowUnitTilting)
			return;

		CheckTiltAngle();
		ProcessTilt();
	}


	public override void FixedUpdate()
	{
	}


	public virtual void CheckTiltAngle()
	{
		Unit owner = GetOwner();
		if (owner.GetMover().IsDestinationReached()) {
			// Wings level once the destination is reached.
			zRotator.TargetAngle = 0f;
		} else {
			Vector3 velocity = owner.GetMover().GetVelocity();
			float speed = velocity.magnitude;
			velocity.Normalize();
			
			Quaternion rotation = Quaternion.FromToRotation( ownerComponents.ownTf.forward, velocity );
			Vector3 euler = rotation.eulerAngles;
			
			// Example: velocity 30 degrees off heading at speed 2 gives -60, scaled to -15
			// degrees; clamping at 180 caps the bank at 45 degrees either way.
			float targetValue = -1f * Mathf.DeltaAngle( 0, euler.y ) * speed;
			if (Mathf.Abs(targetValue)>180) {
				targetValue = 180.0f * Mathf.Sign(targetValue);
			}
			
			targetValue = ( targetValue / 180f) * TILT_ANGLE_LIMIT;
			zRotator.TargetAngle = targetValue;
		}
	}


	public virtual void ProcessTilt()
	{
		zRotator.Process();
	}
}
