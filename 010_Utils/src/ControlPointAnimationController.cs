/*
 * Queues named clips on a control point's Animation component and remembers which clip was last
 * requested. Callers set the owner and the component container first. The public Play methods map
 * an enum value to a clip name by index into alias_of_animations, and the query methods use that
 * same table. lastAnimation changes only through PlayAnimation, so IsBuildLastAnim reports the
 * last request rather than what is playing now.
 */
using UnityEngine;

//------------------------------------------------------
public class ControlPointAnimationController
{
    /// <summary>
    /// A weak reference, so this controller does not keep the building alive. Nothing in this class
    /// reads it.
    /// </summary>
    protected System.WeakReference ownerRef;
    protected ControlPointComponentContainer ownerComponents;
    
    //-------------------------------------------------------------------------
    protected enum ControlPointAnimations
    {
        /// <summary>
        /// Enum values are indices into alias_of_animations: Idle uses entry 0, BuildControlTower
        /// entry 1, DestroyControlTower entry 2 and TowerIdle entry 3. Count is not a clip.
        /// </summary>
        Idle = 0,
        BuildControlTower,
        DestroyControlTower,
        TowerIdle,
        Count
    }
    
    //-------------------------------------------------------------------------
    protected static string[] alias_of_animations = { "Unknown", "Activated", "Deactivation", "Idle" };
    
    //-------------------------------------------------------------------------
    protected ControlPointAnimations lastAnimation;

	//-------------------------------------------------------------------------
	public void SetOwner(BuildingObject owner)
	{
		this.ownerRef = new System.WeakReference(owner);
	}
	//-------------------------------------------------------------------------
	public void SetComponents(ControlPointComponentContainer components)
	{
		this.ownerComponents	= components;
	}
	
	//-------------------------------------------------------------------------
	private void PlayAnimation(ControlPointAnimations animationId)
	{
		int id = (int)animationId;
		// Bounds check against the name table. Count casts to 4, which equals the table length, so
		// it is rejected and lastAnimation is left unchanged.
		if(0 <= id && id < alias_of_animations.Length)
		{
			if(null != ownerComponents.animation)
			{
				// PlayQueued adds the clip after whatever is currently playing instead of cutting
				// it off.
				ownerComponents.animation.PlayQueued(alias_of_animations[id]);
			}
			
			// Recorded even when there is no Animation component, so IsBuildLastAnim still answers
			// from the request.
			lastAnimation = animationId;
		}
	}

	//-------------------------------------------------------------------------
	public void PlayIdle()
	{
		PlayAnimation(ControlPointAnimations.Idle);
	}

	//-------------------------------------------------------------------------
	public void PlayBuildControlTower()
	{
		PlayAnimation(ControlPointAnimations.BuildControlTower);
	}

	//-------------------------------------------------------------------------
	public void PlayDestroyControlTower()
	{
		PlayAnimation(ControlPointAnimations.DestroyControlTower);
	}
	
	//-------------------------------------------------------------------------
	public void PlayIdleControlTower()
	{
		PlayAnimation(ControlPointAnimations.TowerIdle);
	}
	
	//-------------------------------------------------------------------------
	public bool IsBuildLastAnim()
	{
		return (lastAnimation == ControlPointAnimations.BuildControlTower);
	}

	//-------------------------------------------------------------------------
	public bool IsBuildControlTowerAnimation()
	{
		if (ownerComponents.animation != null)
		{
			// Checks whether the build clip is playing right now, unlike IsBuildLastAnim. Returns
			// false when there is no Animation component.
			return ownerComponents.animation.IsPlaying(alias_of_animations[(int)ControlPointAnimations.BuildControlTower]);
		}
		
		return false;
	}

	//-------------------------------------------------------------------------
	public bool IsDestroyAnimation()
	{
		if (ownerComponents.animation != null)
		{
			return ownerComponents.animation.IsPlaying(alias_of_animations[(int)ControlPointAnimations.DestroyControlTower]);
		}
		
		return false;
	}
}
