/*
 * Gives each particle a random lifetime and ages it every update. It flags the particle for
 * release once that limit is reached, and it publishes the elapsed fraction that other modifiers
 * and the atlas animation read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PSModifierLifeTime : PSModifierBase
{
    public float							minLifeTime;
    public float							maxLifeTime;

    public override void Init()
    {
        if (maxLifeTime < minLifeTime)
        {
            DebugExtension.LogError("PSModifierLifeTime: maxLifeTime < minLifeTime");
        }
        base.Init();
    }

    public override void UpdateParticles(List<HCParticle> _particles, float deltaTime)
    {
        base.UpdateParticles(_particles, deltaTime);
        for (int i = 0; i < _particles.Count; i++)
        {
            _particles[i].lifeTime += deltaTime;
            // Expired particles are only flagged here; the system removes them after all modifiers
            // have run for the frame.
            if (_particles[i].lifeTime >= _particles[i].lifeTimeLimit)
            {
                _particles[i].needRelease = true;
            }
            // With a 2 s limit, the normalized value after 0.5 s is 0.25, and it can pass 1 on the
            // frame the particle expires.
            _particles[i].lifeTimeNormalValue = _particles[i].lifeTime / _particles[i].lifeTimeLimit;
        }
    }

    public override void InitParticle(HCParticle particle)
    {
        base.InitParticle(particle);
        particle.lifeTime = 0.0f;
        // Drawn once per birth, so particles from the same system expire at different times.
        particle.lifeTimeLimit = Random.Range(minLifeTime, maxLifeTime);
    }

    public class HCPSLifeTimeDesc : HCPSBaseDesc
    {
        public float minLifeTime;
        public float maxLifeTime;

        public HCPSLifeTimeDesc()
        {
            minLifeTime = 0.0f;
            maxLifeTime = 0.0f;
        }

        public HCPSLifeTimeDesc(float _minLifeTime, float _maxLifeTime)
        {
            minLifeTime = _minLifeTime;
            maxLifeTime = _maxLifeTime;
        }

        public void Apply(PSModifierBase target)
        {
            // A descriptor changes only a modifier of its matching type and leaves other modifiers
            // untouched.
            PSModifierLifeTime tempModifier = target as PSModifierLifeTime;
            if (tempModifier != null)
            {
                tempModifier.minLifeTime = minLifeTime;
                tempModifier.maxLifeTime = maxLifeTime;
            }
        }

        public bool GetValue(PSModifierBase target)
        {
            // Returns true and copies the modifier's range into the descriptor only when the
            // target is a lifetime modifier; otherwise the descriptor keeps its values.
            bool result = false;
            PSModifierLifeTime tempModifier = target as PSModifierLifeTime;
            if (tempModifier != null)
            {
                result = true;
                minLifeTime = tempModifier.minLifeTime;
                maxLifeTime = tempModifier.maxLifeTime;
            }

            return result;
        }
    }
}
