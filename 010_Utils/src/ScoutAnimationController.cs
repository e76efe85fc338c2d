/*
 * Chooses a scout's movement clip. While activated it holds the Idle clip. Otherwise it picks a
 * turn clip or the move clip from the yaw between the unit's forward direction and its velocity.
 * SetOwnerIsActivated is the only way the flag changes.
 */
using UnityEngine;

public class ScoutAnimationController : UnitAnimationController
{
    private bool ownerIsActivated;
    
    //-------------------------------------------------------------------------
    public void SetOwnerIsActivated(bool value)
    {
        ownerIsActivated = value;
    }
    
    //-------------------------------------------------------------------------
    protected override void PlayMovementAnimation()
    {
        if(ownerComponents.animation == null)
        {
            return;
        }

        if(ownerIsActivated)
        {
            // Starts Idle only when it is not already playing, so repeated calls leave it running.
            if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.Idle)))
            {
                ownerComponents.animation.Play(AnimationName(CommonUnitAnimations.Idle));
            }
            
            return;
        }
        
        // There is no low-speed branch here, so a standing scout still goes through the turn test.
        var velocity		= GetOwner().GetMover().GetVelocity();
        var constForward	= ownerComponents.ownTf.forward;

        var rotation	= Quaternion.FromToRotation(constForward, velocity);
        var euler		= rotation.eulerAngles;
        // The yaw lies between -180 and 180. A value of -5 gives TurnLeft, 5 gives TurnRight, and
        // anything within 1 degree either side gives Move.
        var turn 		= Mathf.DeltaAngle(0, euler.y);
        
        if(turn < -TURN_ANGLE_THRESHOLD)
        {
            if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.TurnLeft)))
            {
                // The crossfade lasts TURN_CROSSFADE_DELAY seconds and starts only when the turn
                // clip is not already playing.
                ownerComponents.animation.CrossFade(AnimationName(CommonUnitAnimations.TurnLeft), TURN_CROSSFADE_DELAY);
            }
        }
        else if(turn > TURN_ANGLE_THRESHOLD)
        {
            if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.TurnRight)))
            {
                ownerComponents.animation.CrossFade(AnimationName(CommonUnitAnimations.TurnRight), TURN_CROSSFADE_DELAY);
            }
        }
        else
        {
            if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.Move)))
            {
                ownerComponents.animation.CrossFade(AnimationName(CommonUnitAnimations.Move), MOVE_CROSSFADE_DELAY);
            }
        }
    }
}
