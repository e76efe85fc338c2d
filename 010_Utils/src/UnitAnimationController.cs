/*
 * Picks and plays a ground unit's clips each frame, with death handling and weapon recoil. A
 * controller gets an owner and a component container, either through the two-argument constructor
 * or through SetOwner followed by SetComponents. SetOwner reads the owner's effects at once, so
 * those must be available. Update is the per-frame entry point. PlayDeathAnimation runs first, and
 * PlayMovementAnimation follows only while the unit is alive and the controller is enabled;
 * subclasses override the latter. Clip names come from a six-entry table indexed by
 * CommonUnitAnimations, which SetAnimationNamesBindings can replace for each model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class UnitAnimationController
{
	/// <summary>
	/// Crossfade lengths in seconds, passed to Animation.CrossFade.
	/// </summary>
	protected const float					DEATH_CROSSFADE_DELAY	= 0.1f;
    protected const float					BRAKE_CROSSFADE_DELAY   = 0.1f;
    protected const float                   TURN_CROSSFADE_DELAY	= 1.5f;
    protected const float					MOVE_CROSSFADE_DELAY	= 0.25f;
    
    /// <summary>
    /// The yaw in degrees between forward and velocity below which a unit counts as going straight.
    /// </summary>
    protected const float					TURN_ANGLE_THRESHOLD	= 1f;

    /// <summary>
    /// Raised once the death sequence has finished; see PlayDeathAnimation.
    /// </summary>
    protected Observer                      deathPlayedObserver;
    
    protected enum                          CommonUnitAnimations
    {
        /// <summary>
        /// Values index the clip name table. Count is not a clip and has no name.
        /// </summary>
        Idle = 0,
        Move,
        TurnLeft,
        TurnRight,
        Brake,
        Death,
        Count
    }
    
    /// <summary>
    /// Weak references, so the controller does not keep the owner or its effects alive. GetOwner
    /// returns null once the owner has been collected.
    /// </summary>
    protected System.WeakReference		    ownerRef;
	protected DgoComponentsContainer        ownerComponents;
    protected System.WeakReference          effectsRef;
    
    /// <summary>
    /// Starts as the shared predefinedNames array. SetAnimationNamesBindings replaces it rather
    /// than editing it.
    /// </summary>
    private string[]			            animationNames;
    
    /// <summary>
    /// Default clip names in enum order. They also serve as the keys looked up in a bindings
    /// dictionary.
    /// </summary>
    protected static string[]			    predefinedNames			= { "Idle", "Move", "Turn_Left", "Turn_Right", "Break", "Death" };
    protected bool							deathAnimationStarted   = false;
    //-------------------------------------------------------------------------
    protected bool							enabled					= true;

    //-------------------------------------------------------------------------
    public UnitAnimationController()
    {
        animationNames = predefinedNames;
        deathPlayedObserver = new Observer();
    }
    
    //-------------------------------------------------------------------------
    public UnitAnimationController(Unit owner, DgoComponentsContainer components) : this()
    {
        SetOwner(owner);
        SetComponents(components);
    }
    
    //-------------------------------------------------------------------------
    public Observer DeathPlayedObserver
    {
        get
        {
            return deathPlayedObserver;
        }
    }

	//-------------------------------------------------------------------------
	public void SetOwner(Unit owner)
	{
        ownerRef			= new System.WeakReference(owner);
        // Calls GetOwner right after storing the reference, so owner must not be null here.
        effectsRef          = new System.WeakReference(GetOwner().GetObjectEffects());
    }

	//-------------------------------------------------------------------------
	protected Unit GetOwner()
	{
		return ownerRef.Target as Unit;
	}	
    
    //-------------------------------------------------------------------------
    protected ObjectEffectsParentObject GetEffectsParentObject()
    {
        // Returns null when SetOwner has not run or the effects object has been collected.
        if(effectsRef == null || !effectsRef.IsAlive)
        {
            return null;
        }
        
        return effectsRef.Target as ObjectEffectsParentObject;
    }

    //-------------------------------------------------------------------------
    public virtual void SetComponents(DgoComponentsContainer components)
    {
        ownerComponents = components;
    }

    //-------------------------------------------------------------------------
    protected string AnimationName(CommonUnitAnimations animId)
    {
        return animationNames[(int)animId];
    }

    //-------------------------------------------------------------------------
    public void SetAnimationNamesBindings(Dictionary<string, string> animationNameBindings)
    {
        // Death is 5, so six names are built, one per clip, and Count is left out.
        int len = (int)CommonUnitAnimations.Death + 1;
        animationNames = new string[len];
            
        for(int i = 0; i < len; i++)
        {
            // Every default name must be a key in the dictionary. Otherwise the indexer throws
            // KeyNotFoundException, and animationNames is left as a partly filled new array.
            animationNames[i] = animationNameBindings[predefinedNames[i]];
        };
    }
    
    //-------------------------------------------------------------------------
    public void Enable(bool value)
    {
        enabled = value;
    }
    
    //-------------------------------------------------------------------------
    public bool Enabled
    {
        get
        {
            return enabled;
        }
    }
    
    //-------------------------------------------------------------------------
    public void Update()
    {
        // Short-circuit order: the death check always runs first. Movement clips play only when it
        // returns false, the controller is enabled and the owner is alive.
        if (!PlayDeathAnimation() && Enabled && GetOwner().IsAlive())
		{
            PlayMovementAnimation();
        }
    }
    
    //-------------------------------------------------------------------------
    protected virtual bool PlayDeathAnimation()
    {
        // Once death has started, every later call rechecks whether it is over. The first call
        // after the owner dies only starts it.
        if (deathAnimationStarted)
        {
            ObjectEffectsParentObject effects = GetEffectsParentObject();
            bool deathAnimationEnded = false;
            // The clip counts as ended when there is no Animation component or the death clip is
            // no longer playing. In either case the controller is disabled.
            if (null == ownerComponents.animation)
			{
				Enable(false);
                deathAnimationEnded = true;
			}
			else if (!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.Death)))
			{
                Enable(false);
                deathAnimationEnded = true;
			}

            if(effects != null)
            {
                // When an effects object exists, death also waits for the DeathPPFX effect to
                // become inactive.
                deathAnimationEnded &= !effects.IsEffectActive(typeof(DeathPPFX));
            }
            
            if (deathAnimationEnded)
            {
                // Raised on every call once the end condition holds, because deathAnimationStarted
                // is never reset.
                deathPlayedObserver.RaiseEvent();
            }
            
            return deathAnimationEnded;
        }
        
        if (!GetOwner().IsAlive())
        {
            ObjectEffectsParentObject effects = GetEffectsParentObject();
            // Set before playing, so later calls take the branch above.
            deathAnimationStarted = true;
			// The death clip is crossfaded only if the model has one, but the death effect is
			// still triggered either way.
			if (ownerComponents.animation != null && ownerComponents.animation[AnimationName(CommonUnitAnimations.Death)] != null)
			{
				ownerComponents.animation.CrossFade(AnimationName(CommonUnitAnimations.Death), DEATH_CROSSFADE_DELAY);
			}
			if(effects != null)
			{
				effects.ActivateEffect(typeof(DeathPPFX), 0, 0, 0);
				
			}
            // Returning true on the starting call keeps Update from playing a movement clip in the
            // same frame.
            return true;
        }
        
        return false;
    }
    
    //-------------------------------------------------------------------------
    protected virtual void PlayMovementAnimation()
    {
        if(ownerComponents.animation == null)
        {
            return;
        }
        
        var velocity	= GetOwner().GetMover().GetVelocity();
        
        // Below a speed of 0.1 the unit counts as stopped.
        if(velocity.magnitude < 0.1f)
        {
            // Brake starts only when neither Brake nor Idle is playing, so stopping triggers it
            // once. Idle then follows Brake through PlayQueued.
            if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.Idle)) &&
               !ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.Brake)))
            {
				if(ownerComponents.animation[AnimationName(CommonUnitAnimations.Brake)]!=null && ownerComponents.animation[AnimationName(CommonUnitAnimations.Idle)]!=null)
				{
	                ownerComponents.animation.CrossFade(AnimationName(CommonUnitAnimations.Brake), BRAKE_CROSSFADE_DELAY);
	                ownerComponents.animation.PlayQueued(AnimationName(CommonUnitAnimations.Idle));
				}
				else
				{
					// A model missing either clip only logs a warning and keeps whatever is
					// already playing.
					DebugExtension.LogWarning("Animation Idle or Break not found in object: "+GetOwner().name);
				}
            }
        }
        else
        {
            var constForward	= ownerComponents.ownTf.forward;
            
            var rotation	= Quaternion.FromToRotation(constForward, velocity);
            var euler		= rotation.eulerAngles;
            // DeltaAngle maps euler.y into the range -180 to 180. For example, euler.y of 350
            // gives -10, which is a left turn past the 1 degree threshold.
            var turn 		= Mathf.DeltaAngle(0, euler.y);
            
            if(turn < -TURN_ANGLE_THRESHOLD)
            {
                if(!ownerComponents.animation.IsPlaying(AnimationName(CommonUnitAnimations.TurnLeft)))
                {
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

    //--------------------------------------------------------------------------

    protected static readonly string[] recoilAnimationNames = { "FireF", "FireFR", "FireR", "FireBR", "FireB", "FireBL", "FireL", "FireFL" };
    protected string GetRecoilAnimationNameByWeaponAngle(float angle, string[] recoilAnimationNames)
    {
        // This is integer division, so 360 / 8 gives 45 degrees per sector. A count that does not
        // divide 360 evenly truncates the width; for example, 7 gives 51.
        float sectorOffset = 360 / recoilAnimationNames.Length;
        // The angle is shifted by 180 and by half a sector, so each name covers a sector centred
        // on its position in the table rather than starting at it.
        angle = MathUtils.SimpifyAngle(MathUtils.SimpifyAngle(angle - 180) + sectorOffset / 2);
        // Dividing the shifted angle by the sector width and truncating gives the index into the
        // name table.
        var index = (int)(angle / sectorOffset);
        return recoilAnimationNames[index];
    }

    //--------------------------------------------------------------------------
    public virtual void OnShootVisualsStarted(WeaponController wc)
    {
        var angle = wc.GetRotation(MathUtils.CartesianAxis.Y);
        var anim = GetRecoilAnimationNameByWeaponAngle(angle, recoilAnimationNames);
        // Blend fades the recoil clip in alongside the current clips instead of stopping them.
        // Nothing happens if the model has no clip of that name.
        if (ownerComponents.animation != null && ownerComponents.animation[anim] != null)
            ownerComponents.animation.Blend(anim);
    }
}
