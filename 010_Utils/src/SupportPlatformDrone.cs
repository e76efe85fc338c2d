/*
 * A drone that its launcher deploys to heal a target, run as a five-state machine advanced once
 * per fixed update. Activate plays the activation clip; once that clip's length has passed, the
 * drone installs a SupportDroneMover and enters Idle. StartHealing and StopHealing move it between
 * Idle and Healing. Deactivate plays the deactivation clip, and the drone reaches Off when that
 * length has passed. While Healing, each step turns the elapsed heal ticks into negative damage on
 * the launcher's target. The drone is included in the checksum only from the end of activation
 * until Deactivate.
 */
using System;
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class SupportPlatformDrone : Projectile
{
    protected enum SupportDroneState{ Off, Activating,  Deactivating, Idle, Healing};

    protected const string ACTIVATION_ANIMATION = "Activation";
    protected const string DEACTIVATION_ANIMATION = "Deactivation";
    protected const string FLY_ANIMATION = "Idle_Fly";
    protected const string HEAL_ANIMATION = "Repare";

    /// <summary>
    /// Both timers are sized from clip lengths in CommonInit, so the animation must contain
    /// Activation and Deactivation clips.
    /// </summary>
    protected FixedDelayProcessor activationAnimationDelay;
    protected FixedDelayProcessor deactivationAnimationDelay;

    private SupportDroneState sdInternalState;

    /// <summary>
    /// Turns elapsed fixed time into whole heal ticks; its tick length is exposed as
    /// HealRepeatTime.
    /// </summary>
    protected readonly DelayKeeper delayKeeper = new DelayKeeper();

    public float MovementSpeed { get; set; }

    public float HealRepeatTime
    {
        get { return delayKeeper.TickTime; }
        set { delayKeeper.TickTime = value; }
    }

    protected override void CommonInit()
    {
        base.CommonInit();

        activationAnimationDelay = new FixedDelayProcessor(animation[ACTIVATION_ANIMATION].length);
        deactivationAnimationDelay = new FixedDelayProcessor(animation[DEACTIVATION_ANIMATION].length);

        IncludeInCheckSum = false;        
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        // Both timers tick every step whatever the state, but only the matching state checks its
        // timer.
        activationAnimationDelay.FixedUpdate();
        deactivationAnimationDelay.FixedUpdate();

        switch (sdInternalState)
        {
            case SupportDroneState.Off:
                ProcessOff();
                break;
            case SupportDroneState.Activating:
                ProcessActivating();
                break;
            case SupportDroneState.Deactivating:
                ProcessDeactivating();
                break;
            case SupportDroneState.Idle:
                ProcessIdle();
                break;
            case SupportDroneState.Healing:
                ProcessHealing();
                break;
            default:
                break;
        }
    }

    protected void ProcessOff()
    {
        //do nothing
    }

    protected void ProcessActivating()
    {
        if (activationAnimationDelay.Check(false))
        {
            IncludeInCheckSum = true;
            ReplaceMover<SupportDroneMover>();
            SupportDroneMover mover = GetMover() as SupportDroneMover;
            // MovementSpeed is read here, at the end of activation, so it must be set before then.
            mover.Speed = MovementSpeed;

            sdInternalState = SupportDroneState.Idle;
            ProjectileState = ProjectileInternalState.Flying;
        }
    }

    protected void ProcessDeactivating()
    {
        if (deactivationAnimationDelay.Check(false))
        {
            sdInternalState = SupportDroneState.Off;
        }
    }

    protected void ProcessIdle()
    {
        if (!animation.IsPlaying(FLY_ANIMATION))
        {
            animation.Play(FLY_ANIMATION);
        }
    }

    protected void ProcessHealing()
    {
        ObvoNexGameObject target = GetLauncher().GetTarget();
        if (target != null)
        {
            // Healing is applied as negative damage. With launcher Damage 5 and 2 ticks elapsed
            // this step, the value is -10; with no tick elapsed it is zero, and TakeDamage still
            // runs.
            float heal =  -1.0f * GetLauncher().Damage * delayKeeper.GetTicksCountAndKeepDelay(Time.fixedDeltaTime);
            if (heal != 0)
            {
                DebugExtension.Log(heal);
            }
			target.TakeDamage(heal, GetLauncher().GetOwner().GetOwner(),null);
			// Once the target is fully healed, the launcher's owner drops it as its target.
			if (target.IsTotallyHealthy())
	        {
	            GetLauncher().GetOwner().SetTarget(null,true);
	        }
        }
        else
        {
            // The Healing state needs a target; reaching it with none throws.
            throw new Exception("Unable to heal. Null target");
        }
    }

    public override void Attach(Transform parentTf)
    {
        base.Attach(parentTf);

        ProjectileState = ProjectileInternalState.Ready;

        GameObjectUtils.SetVisibleRecursively(components.own, true);
    }

    public override void Detach()
    {
        base.Detach();
        GameObjectUtils.SetVisibleRecursively(components.own, false);

        // Detaching also starts deactivation, which drops the mover and begins the clip.
        Deactivate();
    }

    public override void Launch(ShooterController launcher)
    {
        base.Launch(launcher);
        
        GameObjectUtils.SetVisibleRecursively(components.own, true);

        // Calls this class's Activate, which also restarts the activation timer and sets the
        // Activating state.
        Activate();
    }

    public bool IsActivated()
    {
        return State == ObjectState.Active;
    }

    public void Activate()
    {
        base.Activate();
        // Restarting the timer here lets ProcessActivating wait the full clip length before the
        // drone can move.
        activationAnimationDelay.Reset();
        animation.Play(ACTIVATION_ANIMATION);
        sdInternalState = SupportDroneState.Activating;
    }

    public void StartHealing()
    {
        animation.Play(HEAL_ANIMATION);
        ProjectileState = ProjectileInternalState.Working;
        sdInternalState = SupportDroneState.Healing;
    }

    public bool IsHealingStarted()
    {
        return sdInternalState == SupportDroneState.Healing;
    }

    public void StopHealing()
    {
        if (sdInternalState == SupportDroneState.Healing)
        {
            ProjectileState = ProjectileInternalState.Flying;
            sdInternalState = SupportDroneState.Idle;
            // The tick keeper is reset so the next healing session counts its ticks afresh.
            delayKeeper.Reset();
        }
        else
        {
            // Only a healing drone can stop healing; in any other state this throws and names that
            // state.
            throw new Exception("Unable to stop healing. Wrong internal state " + sdInternalState);
        }
    }

    public void Deactivate()
    {
        IncludeInCheckSum = false;
        deactivationAnimationDelay.Reset();
        animation.Play(DEACTIVATION_ANIMATION);
        ProjectileState = ProjectileInternalState.Ready;
        sdInternalState = SupportDroneState.Deactivating;
        // The mover is dropped at once, so the drone stops moving while the deactivation clip
        // plays.
        ReplaceMover<DoNothingMover>();
    }
}//class
