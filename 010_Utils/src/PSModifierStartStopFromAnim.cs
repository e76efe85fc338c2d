/*
 * Gates emission by the playback position of a named clip on an Animation component. Emission is
 * granted only while that clip plays and its position within the current loop falls inside a
 * normalized window. Three descriptor types set or read the animation and window together, the
 * window alone, or the animation alone.
 */
using UnityEngine;

public class PSModifierStartStopFromAnim : PSModifierStartStopBase
{
    public Animation								animatedNode;
    public string								 animationName;

    public float								fromNormalTime;
    public float								toNormalTime;

    public override void Init()
    {
        if (fromNormalTime < toNormalTime)
        {
            DebugExtension.LogError("PSModifierLifeTimeFromAnim: fromNormalTime < toNormalTime");
        }
        base.Init();
    }

    public override void UpdateSystem(HCParticleSystem ps, float deltaTime)
    {
        // The switch is worked out again on every update, so it turns off as soon as the clip
        // stops or leaves the window.
        switchOn = false;
        if (animatedNode != null && animatedNode.IsPlaying(animationName))
        {

            // Indexing the Animation by clip name gives its AnimationState, whose normalizedTime
            // keeps growing past 1 while a looping clip repeats.
            float currNormalValue = animatedNode[animationName].normalizedTime;
            // Only the fractional part is kept, so the window repeats on each cycle; a normalized
            // time of 2.3 becomes 0.3.
            currNormalValue -= Mathf.Floor(currNormalValue);

            // The window includes its start and excludes its end; with a window from 0.2 to 0.5,
            // the value 0.5 does not grant.
            if (currNormalValue >= fromNormalTime && currNormalValue < toNormalTime)
            {
                switchOn = true;
            }
        }
    }

    /// <summary>
    /// Sets or reads all four gate settings at once.
    /// </summary>
    public class HCPSStartStopFromAnimDesc : HCPSBaseDesc
    {
        public Animation animatedNode;
        public string animationName;

        public float fromNormalTime;
        public float toNormalTime;

        public HCPSStartStopFromAnimDesc()
        {
            animatedNode = null;
            animationName = string.Empty;

            fromNormalTime = 0.0f;
            toNormalTime = 0.0f;
        }

        public HCPSStartStopFromAnimDesc(Animation _animation, string _animationName, float _fromNormalTime, float _toNormalTime)
        {
            animatedNode = _animation;
            animationName = _animationName;

            fromNormalTime = _fromNormalTime;
            toNormalTime = _toNormalTime;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                tempModifier.animatedNode = animatedNode;
                tempModifier.animationName = animationName;
                tempModifier.fromNormalTime = fromNormalTime;
                tempModifier.toNormalTime = toNormalTime;
            }
        }

        /// <summary>
        /// Copies the modifier's settings and returns true only for a PSModifierStartStopFromAnim
        /// target. For any other modifier nothing changes and false is returned, which lets
        /// HCParticleSystem.GetParam go on to the next modifier.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                result = true;
                animatedNode = tempModifier.animatedNode;
                animationName = tempModifier.animationName;
                fromNormalTime = tempModifier.fromNormalTime;
                toNormalTime = tempModifier.toNormalTime;
            }

            return result;
        }

    }

    /// <summary>
    /// Sets or reads only the window, leaving the animation reference and clip name as they are.
    /// </summary>
    public class HCPSStartStopFromAnimDesc_Time : HCPSBaseDesc
    {
        public float fromNormalTime;
        public float toNormalTime;

        public HCPSStartStopFromAnimDesc_Time()
        {
            fromNormalTime = 0.0f;
            toNormalTime = 0.0f;
        }

        public HCPSStartStopFromAnimDesc_Time(float _fromNormalTime, float _toNormalTime)
        {
            fromNormalTime = _fromNormalTime;
            toNormalTime = _toNormalTime;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                tempModifier.fromNormalTime = fromNormalTime;
                tempModifier.toNormalTime = toNormalTime;
            }
        }

        /// <summary>
        /// Returns true and fills the window only when the target is this modifier type.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                result = true;
                fromNormalTime = tempModifier.fromNormalTime;
                toNormalTime = tempModifier.toNormalTime;
            }

            return result;
        }

    }

    /// <summary>
    /// Sets or reads only the animation reference and clip name, leaving the window as it is.
    /// </summary>
    public class HCPSStartStopFromAnimDesc_Animation : HCPSBaseDesc
    {
        public Animation animatedNode;
        public string animationName;


        public HCPSStartStopFromAnimDesc_Animation()
        {
            animatedNode = null;
            animationName = string.Empty;
        }

        public HCPSStartStopFromAnimDesc_Animation(Animation _animation, string _animationName)
        {
            animatedNode = _animation;
            animationName = _animationName;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                tempModifier.animatedNode = animatedNode;
                tempModifier.animationName = animationName;
            }
        }

        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierStartStopFromAnim tempModifier = target as PSModifierStartStopFromAnim;
            if (tempModifier != null)
            {
                result = true;
                animatedNode = tempModifier.animatedNode;
                animationName = tempModifier.animationName;
            }

            return result;
        }

    }
}
