/*
 * Plays a mine's named clips and particle effects and reports how long they last. SetObject must
 * be called first. It caches the first Animation found on the object or its children, along with
 * every ParticleSystem beneath it. The Play methods map an enum value to a clip name by index, and
 * the time getters let callers wait for activation or detonation to finish.
 */
using UnityEngine;

//------------------------------------------------------
public class MineAnimationController
{
    private Animation animation;
    private ParticleSystem[] fxSystems;

    //-------------------------------------------------------------------------
    protected enum MineAnimations
    {
        /// <summary>
        /// Values are indices into alias_of_animations.
        /// </summary>
        Idle = 0,
        Activation,
        Scan,
        Detonation,
    }

    //-------------------------------------------------------------------------
    protected static string[] alias_of_animations = { "Idle", "Activation", "Scan",  "Detonation" };

    //-------------------------------------------------------------------------
    private void PlayAnimation(MineAnimations animationId)
    {
        int id = (int)animationId;
        // Does nothing if the index is out of range or there is no Animation component.
        if (0 <= id && id < alias_of_animations.Length && animation != null)
        {
            // Play in its default mode stops other clips in the same layer and starts this one.
            animation.Play(alias_of_animations[id]);

        }
    }
    
    //-------------------------------------------------------------------------
    private float GetAnimationTime(MineAnimations animationId)
    {
        float time = 0;
        int id = (int)animationId;
        
        if(0 <= id && id < alias_of_animations.Length && animation != null)
        {
            // The length in seconds of the named clip's state. The result stays 0 when there is no
            // Animation component.
            time = animation[alias_of_animations[id]].length;
        }

        return time;
    }

	//-------------------------------------------------------------------------
    public void SetObject(GameObject gameObject)	
    {
        animation = gameObject.GetComponentInChildren<Animation>();
        fxSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
    }

    //-------------------------------------------------------------------------
    public void PlayIdle()
    {
        PlayAnimation(MineAnimations.Idle);
    }
    
    //-------------------------------------------------------------------------
	public void PlayActivation()
	{
        PlayAnimation(MineAnimations.Activation);   
    }

    //-------------------------------------------------------------------------
	public void PlayScan()
	{
        PlayAnimation(MineAnimations.Scan);
    }

    //-------------------------------------------------------------------------
    public void PlayDetonation()
    {
        PlayAnimation(MineAnimations.Detonation);
        
        // Detonation fires every cached particle system along with the clip.
        foreach (ParticleSystem system in fxSystems)
        {
            system.Play();
        }
    }
    
    //-------------------------------------------------------------------------
    public float GetActivationTime()
    {
        return GetAnimationTime(MineAnimations.Activation);
    }

    //-------------------------------------------------------------------------
    public float GetDetonationTime()
    {
        // The result is the longest of the clip and the particle systems. For example, a 1.2 s
        // clip with systems of 0.8 s and 2.0 s gives 2.0. Null entries are skipped.
        var time = GetAnimationTime(MineAnimations.Detonation);
        
        foreach (ParticleSystem system in fxSystems)
        {
            if(system != null && time < system.duration)
            {
                time = system.duration;
            }
        }
        
        return time;
    }
}
