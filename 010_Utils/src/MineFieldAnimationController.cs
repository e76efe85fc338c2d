/*
 * Plays a mine field's named clips through the Animation component in its container and reports
 * their lengths. SetComponents must be called before any Play or Get method, and the container's
 * animation must already be set, because neither PlayAnimation nor GetAnimationTime checks it for
 * null. SetOwner only stores a weak reference, which this class never reads.
 */
using UnityEngine;

//------------------------------------------------------
public class MineFieldAnimationController
{
    protected System.WeakReference ownerRef;
    protected MineFieldComponentContainer ownerComponents;

    //-------------------------------------------------------------------------
    protected enum MineFieldAnimations
    {
        /// <summary>
        /// Values are indices into alias_of_animations. MinesSpitting uses the clip Mine_Set.
        /// </summary>
        MinesSpitting = 0,
        Activation,
        Deactivation,
    }

	//-------------------------------------------------------------------------
    protected static string[] alias_of_animations = { "Mine_Set", "Activation", "Deactivation" };

    //-------------------------------------------------------------------------
    public void SetOwner(BuildingObject owner)
    {
        this.ownerRef = new System.WeakReference(owner);
    }
    //-------------------------------------------------------------------------
    public void SetComponents(MineFieldComponentContainer components)
    {
        this.ownerComponents    = components;
    }
    
    //-------------------------------------------------------------------------
    private void PlayAnimation(MineFieldAnimations animationId)
    {
        int id = (int)animationId;
        if(0 <= id && id < alias_of_animations.Length)
        {		
            // Skips the call when the clip is already playing, so calling this every frame does
            // not restart the clip from the beginning.
            if(!ownerComponents.animation.IsPlaying(alias_of_animations[id]))
            {
                ownerComponents.animation.Play(alias_of_animations[id]);
            }
		}
    }
    
    //-------------------------------------------------------------------------
    private float GetAnimationTime(MineFieldAnimations animationId)
    {
        float time = 0;
        int id = (int)animationId;

        // Range check against the name table. All three enum values pass.
        if(0 <= id && id < alias_of_animations.Length)
        {
            // The length in seconds of the named clip's state, so callers can wait out activation,
            // deactivation or mine laying.
            time = ownerComponents.animation[alias_of_animations[id]].length;
        }

        return time;
    }
    
    //-------------------------------------------------------------------------
    public void PlayActivation()
    {
        PlayAnimation(MineFieldAnimations.Activation);

    }

	//-------------------------------------------------------------------------
	public void PlayDeactivation()
	{
        PlayAnimation(MineFieldAnimations.Deactivation);
    }

	//-------------------------------------------------------------------------
	public void PlayMinesSpitting()
	{
        PlayAnimation(MineFieldAnimations.MinesSpitting);
    }

    //-------------------------------------------------------------------------
    public float GetActivationTime()
    {
        return GetAnimationTime(MineFieldAnimations.Activation);
    }

    //-------------------------------------------------------------------------
    public float GetDeactivationTime()
    {
        return GetAnimationTime(MineFieldAnimations.Deactivation);
    }

    //-------------------------------------------------------------------------
    public float GetMinesSpittingTime()
    {
        return GetAnimationTime(MineFieldAnimations.MinesSpitting);
    }
}
