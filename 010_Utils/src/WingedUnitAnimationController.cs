/*
 * Movement clips for flying units, keyed to whether the mover has reached its destination rather
 * than to speed. On arrival it plays Brake and then queues Idle, unless one of them is already
 * playing. Otherwise it crossfades to Move on every call.
 */
using UnityEngine;

public class WingedUnitAnimationController : UnitAnimationController
{
	//-------------------------------------------------------------------------
	protected override void PlayMovementAnimation()
	{
		var animation = ownerComponents.animation;		
        if (animation == null)
		{
			return;
        }

        var isDestinationReached = GetOwner().GetMover().IsDestinationReached();
        
        if (isDestinationReached)
        {
            if(!animation.IsPlaying(AnimationName(CommonUnitAnimations.Idle)) &&
               !animation.IsPlaying(AnimationName(CommonUnitAnimations.Brake)))
            {
                animation.CrossFade(AnimationName(CommonUnitAnimations.Brake), BRAKE_CROSSFADE_DELAY);
                animation.PlayQueued(AnimationName(CommonUnitAnimations.Idle));
            }
        }
        else
        {
            // Unlike the base class, there is no turn detection here: any travel uses the Move
            // clip.
            animation.CrossFade(AnimationName(CommonUnitAnimations.Move), MOVE_CROSSFADE_DELAY);
        }
    }
}
