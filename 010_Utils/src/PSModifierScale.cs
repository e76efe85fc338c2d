/*
 * Scales each particle between two values over a time window. The window is measured either in
 * seconds since birth or in normalized lifetime. At birth each particle draws its own window
 * bounds and start and end scales, with scatter, and stores them on itself. Each update maps the
 * current time into that window, interpolates the scale and hands it to the particle, which
 * rebuilds its vertices later in the same frame. Two descriptor types set or read the time
 * settings and the scale settings separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class PSModifierScale : PSModifierBase
{
    public enum PSEScaleTimeMode
    {
        AbsoluteTime,
        NormalTime
    }

    public enum PSEScaleMode
    {
        SimpleScale,
        ModulateScale
    }

    /// <summary>
    /// NormalTime reads lifeTimeNormalValue, which only the lifetime modifier updates.
    /// </summary>
    public PSEScaleTimeMode					timeMode;

    public float							fromTime;

    public float							toTime;

    /// <summary>
    /// Half-width of the uniform random offset that is applied to each window bound on its own.
    /// </summary>
    public float							timeScatter;

    public PSEScaleMode						scaleMode;

    public float							fromScale;

    public float							toScale;

    public float							scaleScatter;

    public override void Init()
    {
        // Only NormalTime windows are range-checked, and a bad value there is logged as
        // information, not as an error.
        if (timeMode == PSEScaleTimeMode.NormalTime)
        {
            if (fromTime < 0.0f || toTime < 0.0f || fromTime > 1.0f || toTime > 1.0f)
            {
                DebugExtension.Log("PSModifierScale: invalid normal time value");
            }
        }

        if (toTime < fromTime)
        {
            DebugExtension.LogError("PSModifierScale: toTime < fromTime");
        }
        base.Init();
    }

    public override void UpdateParticles(List<HCParticle> _particles, float deltaTime)
    {
        base.UpdateParticles(_particles, deltaTime);
        for (int i = 0; i < _particles.Count; i++)
        {
            // Uses the per-particle times and scale values set in InitParticle.
            float currTime = 0.0f;
            if (timeMode == PSEScaleTimeMode.NormalTime)
            {
                currTime = _particles[i].lifeTimeNormalValue;
            }
            else if (timeMode == PSEScaleTimeMode.AbsoluteTime)
            {
                currTime = _particles[i].lifeTime;
            }

            float currNormalizedTime = 0.0f;
            float pFromTime = _particles[i].scaleFromTime;
            float pToTime = _particles[i].scaleToTime;
            // Before the window the factor is 0, inside it the factor rises linearly, and after it
            // the factor stays 1. For a window from 0.2 to 0.6 at time 0.4, the factor is (0.4 -
            // 0.2) / (0.6 - 0.2) = 0.5, giving a scale halfway between the particle's two values.
            if (currTime > pFromTime && currTime < pToTime)
            {
                currNormalizedTime = (currTime - pFromTime) / (pToTime - pFromTime);
            }
            else if (currTime >= pToTime)
            {
                currNormalizedTime = 1.0f;
            }
            // Mathf.Lerp clamps the factor to [0, 1], so the scale always lies between the two
            // values drawn for this particle.
            float currScale = Mathf.Lerp(_particles[i].scaleFromValue, _particles[i].scaleToValue, currNormalizedTime);
            // SetScale only stores the value and marks the particle dirty; the vertices change
            // when the system calls CalculateTransform after all modifiers have run.
            _particles[i].SetScale(currScale);
        }
    }

    public override void InitParticle(HCParticle particle)
    {
        base.InitParticle(particle);
        // Each bound is offset uniformly by up to plus or minus timeScatter, with its own draw.
        particle.scaleFromTime = Random.Range(fromTime - timeScatter, fromTime + timeScatter);
        particle.scaleToTime = Random.Range(toTime - timeScatter, toTime + timeScatter);

        // Each scale endpoint gets its own MathUtils.GetScatteredRand draw with scaleScatter.
        particle.scaleFromValue = MathUtils.GetScatteredRand(fromScale, scaleScatter);
        particle.scaleToValue = MathUtils.GetScatteredRand(toScale, scaleScatter);
    }

    /// <summary>
    /// Carries only the time settings, so applying it leaves the modifier's scale settings
    /// unchanged.
    /// </summary>
    public class HCPSScaleDesc_Time : HCPSBaseDesc
    {
        public PSEScaleTimeMode timeMode;
        public float fromTime;
        public float toTime;
        public float timeScatter;

        public HCPSScaleDesc_Time()
        {
            timeMode = PSEScaleTimeMode.NormalTime;
            fromTime = 0.0f;
            toTime = 0.0f;
            timeScatter = 0.0f;
        }

        public HCPSScaleDesc_Time(PSEScaleTimeMode _timeMode, float _fromTime, float _toTime, float _timeScatter = 0.0f)
        {
            timeMode = _timeMode;
            fromTime = _fromTime;
            toTime = _toTime;
            timeScatter = _timeScatter;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierScale tempModifier = target as PSModifierScale;
            if (tempModifier != null)
            {
                tempModifier.timeMode = timeMode;
                tempModifier.fromTime = fromTime;
                tempModifier.toTime = toTime;
                tempModifier.timeScatter = timeScatter;
            }
        }

        /// <summary>
        /// Overwrites all four fields and returns true for a scale modifier; for any other target
        /// the descriptor is left as it was and false is returned.
        /// </summary>
        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierScale tempModifier = target as PSModifierScale;
            if (tempModifier != null)
            {
                result = true;
                timeMode = tempModifier.timeMode;
                fromTime = tempModifier.fromTime;
                toTime = tempModifier.toTime;
                timeScatter = tempModifier.timeScatter;
            }

            return result;
        }
    }

    /// <summary>
    /// Carries only the scale settings, so applying it leaves the modifier's time settings
    /// unchanged.
    /// </summary>
    public class HCPSScaleDesc_Scale : HCPSBaseDesc
    {
        public PSEScaleMode scaleMode;
        public float fromScale;
        public float toScale;
        public float scaleScatter;

        public HCPSScaleDesc_Scale()
        {
            scaleMode = PSEScaleMode.SimpleScale;
            fromScale = 0.0f;
            toScale = 0.0f;
            scaleScatter = 0.0f;
        }

        public HCPSScaleDesc_Scale(PSEScaleMode _scaleMode, float _fromScale, float _toScale, float _scaleScatter = 0.0f)
        {
            scaleMode = _scaleMode;
            fromScale = _fromScale;
            toScale = _toScale;
            scaleScatter = _scaleScatter;
        }

        public void Apply(PSModifierBase target)
        {
            PSModifierScale tempModifier = target as PSModifierScale;
            if (tempModifier != null)
            {
                tempModifier.scaleMode = scaleMode;
                tempModifier.fromScale = fromScale;
                tempModifier.toScale = toScale;
                tempModifier.scaleScatter = scaleScatter;

            }
        }

        public bool GetValue(PSModifierBase target)
        {
            bool result = false;
            PSModifierScale tempModifier = target as PSModifierScale;
            if (tempModifier != null)
            {
                result = true;
                scaleMode = tempModifier.scaleMode;
                fromScale = tempModifier.fromScale;
                toScale = tempModifier.toScale;
                scaleScatter = tempModifier.scaleScatter;

            }

            return result;
        }

    }
}
