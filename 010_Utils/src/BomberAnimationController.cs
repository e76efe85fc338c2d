/*
 * Drives the four engine nacelles of a bomber-type winged unit on top of the shared winged
 * movement clips. SetComponents finds the child transforms engine_FL, engine_BL, engine_FR and
 * engine_BR under the root and wraps each one in a rotator about the local X axis. It must run
 * before the property or any Update call, because every member here dereferences those rotators.
 * On each movement frame the base clip logic runs first. CheckTiltAngle then picks one target
 * angle for all four engines from the mover state, and ProcessTilt processes each rotator.
 */
using UnityEngine;
using static MathUtils;

public class BomberAnimationController : WingedUnitAnimationController
{
    private GameObjectRotator	leftFrontEngineRotatorX;
    private GameObjectRotator	leftBackEngineRotatorX;
    private GameObjectRotator	rightFrontEngineRotatorX;
    private GameObjectRotator	rightBackEngineRotatorX;

    //-------------------------------------------------------------------------
    public float EngineAngularVelocity
    {
        get 
        {
            // The getter reads only the front-left rotator. It stands for all four only because
            // the setter below writes the same value to each.
            return leftFrontEngineRotatorX.AngularVelocity;
        }
        set 
        {
            leftFrontEngineRotatorX.AngularVelocity = value;
            leftBackEngineRotatorX.AngularVelocity = value;
            
            rightFrontEngineRotatorX.AngularVelocity = value;
            rightBackEngineRotatorX.AngularVelocity = value;
        }
    }
    
    //-------------------------------------------------------------------------
    protected override void PlayMovementAnimation()
    {
        base.PlayMovementAnimation();
        
        // Targets are set before the rotators are processed, so Process works with this frame's
        // target.
        CheckTiltAngle();
        ProcessTilt();
    }
    
    //-------------------------------------------------------------------------
    public override void SetComponents(DgoComponentsContainer components)
    {
        base.SetComponents(components);
        
        Transform leftFrontEngineTransform = GameObjectUtils.FindInChildren(components.root, "engine_FL", true).transform;
        leftFrontEngineRotatorX = new GameObjectRotator(leftFrontEngineTransform, CartesianAxis.X);
        
        Transform leftBackEngineTransform = GameObjectUtils.FindInChildren(components.root, "engine_BL", true).transform;
        leftBackEngineRotatorX = new GameObjectRotator(leftBackEngineTransform, CartesianAxis.X);
        
        Transform rightFrontEngineTransform = GameObjectUtils.FindInChildren(components.root, "engine_FR", true).transform;
        rightFrontEngineRotatorX = new GameObjectRotator(rightFrontEngineTransform, CartesianAxis.X);

        Transform rightBackEngineTransform = GameObjectUtils.FindInChildren(components.root, "engine_BR", true).transform;
        rightBackEngineRotatorX = new GameObjectRotator(rightBackEngineTransform, CartesianAxis.X);
    }
    
    //-------------------------------------------------------------------------
    protected void CheckTiltAngle()
    {
        Unit owner = GetOwner();
        
        // There are three cases. Arriving at the destination gives -90, moving at any nonzero
        // speed gives 0, and standing still without having arrived also gives -90. The engines
        // therefore sit at 0 only while the mover reports motion and has not yet arrived.
        var isDestinationReached = owner.GetMover().IsDestinationReached();
        if (isDestinationReached)
        {
            leftFrontEngineRotatorX.TargetAngle = -90;
            leftBackEngineRotatorX.TargetAngle = -90;
            rightFrontEngineRotatorX.TargetAngle = -90;
            rightBackEngineRotatorX.TargetAngle = -90;
        }
        else if (owner.GetMover().GetVelocity().magnitude > 0)
        {
            leftFrontEngineRotatorX.TargetAngle = 0;
            leftBackEngineRotatorX.TargetAngle = 0;
            rightFrontEngineRotatorX.TargetAngle = 0;
            rightBackEngineRotatorX.TargetAngle = 0;
        }
        else
        {
            leftFrontEngineRotatorX.TargetAngle = -90;
            leftBackEngineRotatorX.TargetAngle = -90;
            rightFrontEngineRotatorX.TargetAngle = -90;
            rightBackEngineRotatorX.TargetAngle = -90;
        }
    }
    
    //-------------------------------------------------------------------------
    protected void ProcessTilt()
    {
        // Runs on every movement frame after CheckTiltAngle, so each rotator processes the target
        // that was just set.
        leftFrontEngineRotatorX.Process();
        leftBackEngineRotatorX.Process();
        rightFrontEngineRotatorX.Process();
        rightBackEngineRotatorX.Process();
    }

}
