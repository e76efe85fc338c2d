/*
 * Keeps a napalm area alive for a set time while a NapalmStrikeWeaponController deals damage in a
 * radius. StartStrike stores duration, radius, damage per second and victim effects, then enters
 * Preheat. Preheat shows the effects and tunes the weapon but deals no damage. After preheatTime
 * the strike becomes Enabled, where the weapon updates each fixed tick until totalLifeTime passes.
 * Health serves as a countdown: both timed states drain it evenly, and Disabled removes the rest.
 */
using UnityEngine;


public class NapalmStrike : BuildingObject
{
    private enum InternalState
    {
        Disabled,
        Preheat,
        Enabled,
    }

    /// <summary>
    /// With the default 0, the first Preheat tick already exceeds it, so the strike goes Enabled
    /// one tick after starting.
    /// </summary>
    public float preheatTime = 0f;

    private Attributes.BattleLayer[] reachableBattleLayers;

    private float damagePerSecond;
    private float damageRadius;
    private float totalLifeTime;
    private CardDescription.EffectDescription[] effectsForVictim;

    private NapalmStrikeWeaponController weaponController;

    /// <summary>
    /// -1 means no timer is running; PrepareTimer starts it at 0 for each timed state.
    /// </summary>
    private float timeFromStart = -1;
    private Animation[] fxAnimations;
    private ParticleSystem[] fxSystems;

    private InternalState nsState;

    public NapalmStrike()
        : base()
    {
    }

    protected override void CommonInit()
    {
        supressHealthIndicator = true;
        supressProgressIndicator = true;

        base.CommonInit();

        ArmedObjectConfigurator configurator = buildingConfigurator as ArmedObjectConfigurator;
        
        reachableBattleLayers = configurator.ReachableBattleLayers;

        // Collected once here; ShowEffects and ShowParticles work on these arrays.
        fxAnimations = GetComponentsInChildren<Animation>();
        fxSystems = GetComponentsInChildren<ParticleSystem>();

        weaponController = new NapalmStrikeWeaponController();
        weaponController.SetOwner(this);
        weaponController.SetComponents(components);
        weaponController.SetReachableBattleLayers(reachableBattleLayers);

        // Fixed at 100 so the per-tick drain is a share of a known total.
        MaxHealth = 100;

        ShowProgressBar(false);
        ShowHealthIndicator(false);

        // Also runs its TakeDamage(Health) at initialisation; StartStrike restores full health
        // afterwards.
        SwitchToDisabled();
    }

    // ============================================================================================================================

    public void StartStrike(float totalLifeTime, float damageRadius, float damagePerSecond, CardDescription.EffectDescription[] effectsForVictim, string ownCardId = null)
    {
        this.totalLifeTime = totalLifeTime;
        this.damageRadius = damageRadius;
        this.damagePerSecond = damagePerSecond;
        this.effectsForVictim = effectsForVictim;
        
        Health = MaxHealth;

        AudioController.Play("napalm_strike", transform.position, null);
                
        weaponController.OwnCardId = ownCardId;

        SwitchToPreheat();
    }

    // ============================================================================================================================

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        // Skips state steps until initialisation has set up the weapon and effect arrays.
        if (initialized)
        {
            ProcessStates();
        }
    }

    // ============================================================================================================================

    private void ProcessStates()
    {
        switch (nsState)
        {
            case InternalState.Disabled:
            {
                ProcessDisabled();
            } break;
            case InternalState.Preheat:
            {
                ProcessPrepeat();
            } break;
            case InternalState.Enabled:
            {
                ProcessEnabled();
            } break;
        }
    }

    private void ProcessDisabled()
    {
    }

    private void ProcessPrepeat()
    {
        // With preheatTime 1 and 0.02 s steps, the timer passes 1 after about 50 ticks.
        if (CheckTimer(preheatTime))
        {
            SwitchToEnabled();
        }
        else
        {
            // Each step removes MaxHealth * dt / (preheatTime + totalLifeTime); with 100 health, a
            // 0.02 s step and 10 s of preheat plus life that is 0.2 per step. The sum must be above
            // zero or the ratio is not finite.
            TakeDamage(MaxHealth * (Time.fixedDeltaTime / (preheatTime + totalLifeTime)), null, null);
        }
    }

    private void ProcessEnabled()
    {
        // The weapon deals damage only in this state, and it updates even on the final tick.
        weaponController.FixedUpdate();

        if (CheckTimer(totalLifeTime))
        {
            SwitchToDisabled();
        }
        else
        {
            // Uses the same rate as preheat, so health falls steadily across both phases.
            TakeDamage(MaxHealth * (Time.fixedDeltaTime / (preheatTime + totalLifeTime)), null, null);
        }
    }

    // ============================================================================================================================

    private void SwitchToDisabled()
    {
        nsState = InternalState.Disabled;

        ResetTimer();
        ShowEffects(false);
        // Removes whatever health the gradual drain left.
        TakeDamage(Health, null, null);
    }

    private void SwitchToPreheat()
    {
        nsState = InternalState.Preheat;

        PrepareTimer();
        ShowEffects(true);
        // Weapon settings are copied at preheat so they are in place before the first Enabled
        // tick.
        TuneUpWeapon();

        Health = MaxHealth;
    }

    private void SwitchToEnabled()
    {
        nsState = InternalState.Enabled;

        PrepareTimer();
    }

    // ============================================================================================================================

    private void PrepareTimer()
    {
        timeFromStart = 0;
    }

    private void ResetTimer()
    {
        timeFromStart = -1;
    }

    private bool CheckTimer(float checkTime)
    {
        // Adds the tick first, then compares strictly, so a state lasts slightly more than
        // checkTime.
        timeFromStart += Time.fixedDeltaTime;
        return (timeFromStart > checkTime);
    }

    // ============================================================================================================================

    private void TuneUpWeapon()
    {
        weaponController.Damage = damagePerSecond;
        weaponController.FireRange = damageRadius;
        weaponController.EffectsForVictim = effectsForVictim;
    }

    // ============================================================================================================================

    private void ShowEffects(bool show)
    {
        foreach (ParticleSystem ps in fxSystems)
        {
            ps.gameObject.SetVisibleRecursively(show);

            if (show)
            {
                ps.Play();
            }
            else
            {
                ps.Stop();
            }
        }

        foreach (Animation anim in fxAnimations)
        {
            anim.gameObject.SetVisibleRecursively(show);

            if (show)
            {
                anim.Play();
            }
            else
            {
                anim.Stop();
            }
        }
    }

    private void ShowParticles(bool show)
    {
        foreach (ParticleSystem ps in fxSystems)
        {
            ps.gameObject.SetVisibleRecursively(show);

            if (show)
            {
                // Zero start delay makes particles restart at once when shown again.
                ps.startDelay = 0;
                ps.Play();
            }
            else
            {
                ps.Stop();
            }
        }
    }

    // ============================================================================================================================

    protected override void EnableEssentialAnimations(bool enable)
    {
        if (BuildingComponents != null)
        {
            // Includes inactive children; the base implementation is not called.
            Animation[] animations = GetComponentsInChildren<Animation>(true);
            foreach (Animation a in animations)
            {
                a.enabled = enable;
            }
        }
    }

    // ============================================================================================================================

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        // Only the Enabled state toggles particles, and animations are left as they are.
        if (!visible && nsState == InternalState.Enabled)
        {
            ShowParticles(false);
        }
        else if (visible && nsState == InternalState.Enabled)
        {
            ShowParticles(true);
        }
    }
}
