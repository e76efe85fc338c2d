/*
 * Base for particle system modifiers. Each hook is an empty virtual that the system calls at
 * particle birth, per frame over all particles, or per frame for the system. Parameters are set or
 * read through descriptor objects, which act on the modifier themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class PSModifierBase : MonoBehaviour
{
    public PSModifierBase()
    {
    }
		
	public virtual void Init()
	{
	}

    public virtual void UpdateParticles(List<HCParticle> _particles, float deltaTime)
    {
    }

    public virtual void InitParticle(HCParticle particle)
    {
    }

    public virtual void UpdateSystem(HCParticleSystem ps, float deltaTime)
    {
    }

    public virtual void SetParam(HCPSBaseDesc param)
    {
        param.Apply(this);
    }

    public virtual bool GetParam(HCPSBaseDesc param)
    {
        return param.GetValue(this);
    }

    public interface HCPSBaseDesc
    {
        void Apply(PSModifierBase target);
        bool GetValue(PSModifierBase target);
    }
}
