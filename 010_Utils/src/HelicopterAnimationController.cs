/*
 * Tilts a helicopter's two propeller frames toward the direction the unit is turning, on top of
 * the shared winged movement clips. SetComponents wraps the children propeller_wing_L and
 * propeller_wing_R in X-axis rotators, and it must run before the property or any Update call. On
 * each movement frame, CheckTiltAngle turns the yaw between the unit's forward direction and its
 * velocity, scaled by speed, into target angles for both frames. ProcessTilt then processes both
 * rotators.
 */
using UnityEngine;

using static MathUtils;

public class HelicopterAnimationController : WingedUnitAnimationController
{
    /// <summary>
    /// The largest target tilt in degrees, reached when the speed-scaled yaw hits 180.
    /// </summary>
    private const float TILT_ANGLE_LIMIT			= 45f;
    /// <summary>
    /// The frame on the inside of the turn gets three quarters of the outer frame's tilt.
    /// </summary>
    private const float INNER_PROPELLER_TILT_COEFF	= 0.75f;

    private GameObjectRotator	leftPropellerFrameRotatorX;
    private GameObjectRotator	rightPropellerFrameRotatorX;
    
    //-------------------------------------------------------------------------
    public float PropellerFrameAngularVelocity
    {
        get 
        {
            return leftPropellerFrameRotatorX.AngularVelocity;
        }
        set 
        {
            leftPropellerFrameRotatorX.AngularVelocity = value;
            
            rightPropellerFrameRotatorX.AngularVelocity = value;
        }
    }
    
    //-------------------------------------------------------------------------
    protected override void PlayMovementAnimation()
    {
        base.PlayMovementAnimation();
        
        CheckTiltAngle();
        ProcessTilt();
    }
    
    //-------------------------------------------------------------------------
    public override void SetComponents(DgoComponentsContainer components)
    {
        base.SetComponents(components);
        
        Transform leftPropellerTransform = GameObjectUtils.FindInChildren(components.root, "propeller_wing_L", true).transform;
        leftPropellerFrameRotatorX = new GameObjectRotator(leftPropellerTransform, CartesianAxis.X);
        Transform rightPropellerTransform = GameObjectUtils.FindInChildren(components.root, "propeller_wing_R", true).transform;
        rightPropellerFrameRotatorX = new GameObjectRotator(rightPropellerTransform, CartesianAxis.X);
    }
    
    //-------------------------------------------------------------------------
    private void CheckTiltAngle()
    {
        Unit owner = GetOwner();
        
        var isDestinationReached = owner.GetMover().IsDestinationReached();		
        if (isDestinationReached)
        {
            // Both frames level out once the mover has arrived.
            leftPropellerFrameRotatorX.TargetAngle = 0;
            rightPropellerFrameRotatorX.TargetAngle = 0;
        }
        else
        {
            var velocity = owner.GetMover().GetVelocity();
            // Speed is read before normalising, so the tilt still scales with the real speed.
            var velMag = velocity.magnitude;
            
            velocity.Normalize();
            
            var rotation = Quaternion.FromToRotation(ownerComponents.ownTf.forward, velocity);
            var euler = rotation.eulerAngles;
            
            // DeltaAngle maps euler.y into the range -180 to 180, negative for a left turn.
            // Multiplying by speed makes faster turns tilt harder.
            var angleDelta = Mathf.DeltaAngle(0, euler.y) * velMag;
            // Clamp, then scale. Yaw 30 at speed 2 gives 60, and 60/180*45 gives 15. Yaw -90 at
            // speed 3 gives -270, which is clamped to -180 and becomes -45.
            if (Mathf.Abs(angleDelta) > 180)
            {
                angleDelta = 180 * Mathf.Sign(angleDelta);
            }
            angleDelta = angleDelta / 180 * TILT_ANGLE_LIMIT;
            // For -45, the left frame gets -45*0.75 = -33.75 and the right frame gets 45. For 15,
            // the left frame gets 15 and the right frame gets -11.25. The two frames always take
            // opposite signs.
            if (angleDelta < 0)
            {
                leftPropellerFrameRotatorX.TargetAngle = angleDelta * INNER_PROPELLER_TILT_COEFF;
                rightPropellerFrameRotatorX.TargetAngle = -angleDelta;
            }
            else
            {
                leftPropellerFrameRotatorX.TargetAngle = angleDelta;
                rightPropellerFrameRotatorX.TargetAngle = -angleDelta * INNER_PROPELLER_TILT_COEFF;
            }
        }
    }
    
    //-------------------------------------------------------------------------
    private void ProcessTilt()
    {
        leftPropellerFrameRotatorX.Process();
        rightPropellerFrameRotatorX.Process();
    }
}
