/*
 * Gives a support platform a separate idle clip, Idle_Activated, while it is activated, and the
 * ordinary winged brake, idle and move clips otherwise.
 */
using UnityEngine;

public class SupportPlatformAnimationController : WingedUnitAnimationController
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
		if (ownerComponents.animation == null)
		{
            return;
        }
        
        if (!ownerIsActivated)
		{
			base.PlayMovementAnimation();
            return;
        }
        
        // Started only if not already playing, so the loop is not restarted every frame.
        if(!ownerComponents.animation.IsPlaying("Idle_Activated"))
        {
            ownerComponents.animation.Play("Idle_Activated");
        }
    }
}
