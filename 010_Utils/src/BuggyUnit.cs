/*
 * A buggy that configures its first weapon controller, if it has one, and looks up an optional
 * smoke particle system in its children.
 */
using UnityEngine;

public class BuggyUnit : Unit
{
    /// <summary>
    /// Stays null when no child with the expected name exists, so users must check it first.
    /// </summary>
    protected HCParticleSystem smokeParticleSystem;
    protected static readonly string smokeParticleSystemName = "test_particle_system";

    protected override void CommonInit()
    {
        base.CommonInit();

        // Guarded by the controller count, so buggy variants without weapons still initialise.
        if (GetWeaponControllersCount() > 0) GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);

        GameObject psGO = GameObjectUtils.FindInChildren(components.own, smokeParticleSystemName);
        if (psGO != null)
        {
            smokeParticleSystem = psGO.GetComponentInChildren<HCParticleSystem>();
        }
    }

    /// <summary>
    /// Adds nothing to the base update.
    /// </summary>
    public override void PostFixedUpdate()
    {
        base.PostFixedUpdate();
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().buggyType;
    }
}
