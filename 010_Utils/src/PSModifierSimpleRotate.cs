/*
 * Rotates each particle in its XY plane from one angle to another over a window of normalized
 * lifetime. At birth the window bounds and angles are each drawn with scatter and stored on the
 * particle. Each update interpolates the angle inside that window and passes it in degrees to the
 * particle, which converts it to radians and rotates its vertices. Separate descriptors set or
 * read the time window and the angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class PSModifierSimpleRotate : PSModifierBase
{
    /// <summary>
    /// Measured in normalized lifetime, so the window follows lifeTimeNormalValue as updated by the
    /// lifetime modifier.
    /// </summary>
    public float							fromNormalTime;

    public float							toNormalTime;

    public float							timeScatter;

    public float							fromAngle;

    public float							toAngle;

    public float							angleScatter;

    public override void Init()
    {
        // Only the configured bounds are checked, before any scatter is applied.
        if (fromNormalTime > toNormalTime)
        {
            DebugExtension.LogError("PSModifierSimpleRotate: error in time params");
        }
        base.Init();
    }

    public override void UpdateParticles(List<HCParticle> _particles, float deltaTime)
    {
        base.UpdateParticles(_particles, deltaTime);
        for (int i = 0; i < _particles.Count; i++)
        {
            float currNormalizedTime = _particles[i].lifeTimeNormalValue;
            float currAlpha = 0.0f;
            // Because the comparisons are strict, the start angle holds up to and including the
            // window start, and the end angle holds from the window end on. For a window from 0.1
            // to 0.5 at time 0.3, alpha is 0.5, so the angle is 45 between 0 and 90.
            if (currNormalizedTime > _particles[i].rotateFromTime && currNormalizedTime < _particles[i].rotateToTime)
            {
                currAlpha = (currNormalizedTime - _particles[i].rotateFromTime) / (_particles[i].rotateToTime - _particles[i].rotateFromTime);
            }
            else if (currNormalizedTime >= _particles[i].rotateToTime)
            {
                currAlpha = 1.0f;
            }

            // Alpha is clamped by Lerp, and angles are not wrapped, so going from 0 to 720 spins
            // the particle twice over the window.
            float currAngle = Mathf.Lerp(_particles[i].rotateFromAngle, _particles[i].rotateToAngle, currAlpha);
            _particles[i].SetRotate(currAngle);
        }
    }

    public override void InitParticle(HCParticle particle)
    {
        base.InitParticle(particle);
        // Each of the four values gets its own draw, so particles from one system differ in both
        // timing and angle.
        particle.rotateFromTime = MathUtils.GetScatteredRand(fromNormalTime, timeScatter);
        particle.rotateToTime = MathUtils.GetScatteredRand(toNormalTime, timeScatter);
        particle.rotateFromAngle = MathUtils.GetScatteredRand(fromAngle, angleScatter);
        particle.rotateToAngle = MathUtils.GetScatteredRand(toAngle, angleScatter);

    }

    /// <summary>
    /// Carries only the time window, so applying it leaves the angles as they are.
    /// </summary>
    public class HCPSSimpleRotateDesc_Time : HCPSBaseDesc
    {
        public float fromNormalTime;
        public float toNormalTime;
        public float timeScatter;

        public HCPSSimpleRotateDesc_Time()
        {
            fromNormalTime = 0.0f;
            toNormalTime = 0.0f;
            timeScatter = 0.0f;
        }

        public HCPSSimpleRotateDesc_Time(float fromTime, float toTime, float scatter)
        {
            fromNormalTime = fromTime;
            toNormalTime = toTime;
            timeScatter = scatter;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierSimpleRotate tempModifier = target as PSModifierSimpleRotate;
            if (tempModifier != null)
            {
                tempModifier.fromNormalTime = fromNormalTime;
                tempModifier.toNormalTime = toNormalTime;
                tempModifier.timeScatter = timeScatter;
            }
        }

        /// <summary>
        /// Copies the modifier's window into the descriptor and returns true only for a simple
        /// rotate modifier.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierSimpleRotate tempModifier = target as PSModifierSimpleRotate;
            if (tempModifier != null)
            {
                result = true;
                fromNormalTime = tempModifier.fromNormalTime;
                toNormalTime = tempModifier.toNormalTime;
                timeScatter = tempModifier.timeScatter;
            }

            return result;
        }

    }

    /// <summary>
    /// Carries only the angles, so applying it leaves the time window as it is.
    /// </summary>
    public class HCPSSimpleRotateDesc_Angle : HCPSBaseDesc
    {
        public float fromAngle;
        public float toAngle;
        public float angleScatter;

        public HCPSSimpleRotateDesc_Angle()
        {
            fromAngle = 0.0f;
            toAngle = 0.0f;
            angleScatter = 0.0f;
        }

        public HCPSSimpleRotateDesc_Angle(float _fromAngle, float _toAngle, float _scatter)
        {
            fromAngle = _fromAngle;
            toAngle = _toAngle;
            angleScatter = _scatter;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierSimpleRotate tempModifier = target as PSModifierSimpleRotate;
            if (tempModifier != null)
            {
                tempModifier.fromAngle = fromAngle;
                tempModifier.toAngle = toAngle;
                tempModifier.angleScatter = angleScatter;
            }
        }

        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierSimpleRotate tempModifier = target as PSModifierSimpleRotate;
            if (tempModifier != null)
            {
                result = true;
                fromAngle = tempModifier.fromAngle;
                toAngle = tempModifier.toAngle;
                angleScatter = tempModifier.angleScatter;
            }

            return result;
        }
    }
}
