using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Updates particles
/// It is registered in all the HCParticleSystems and updates them manually, whenever one of the systems needs to be updated
/// </summary>
public class ParticleSystemController
{
    private List<HCParticleSystem> particleSystems;

    public ParticleSystemController()
    {
    }

    /// <summary>
    /// Init must run before any registration, otherwise the list is null.
    /// </summary>
    public void Init()
    {
        particleSystems = new List<HCParticleSystem>();
    }


    public void DeInit()
    {
    }

    public void RegisterParticleSystem(HCParticleSystem psystem)
    {
        particleSystems.Add(psystem);
    }

    public void ExternalUpdate()
    {
        // The count is read once, so systems registered during this loop wait until the next
        // update.
        int systems_count = particleSystems.Count;

        for (int i = 0; i < systems_count; i++)
        {
            // Only systems that report a need are updated, which avoids redundant manual updates.
            bool isNeedUpdate = particleSystems[i].IsNeedUpdate();
            if (isNeedUpdate)
            {
                particleSystems[i].ExternalUpdate();
            }
        }
    }
}
