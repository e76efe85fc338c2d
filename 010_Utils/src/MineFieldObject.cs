/*
 * Runs a timed mine-laying sequence for a building. StartMineField moves a state machine from
 * Disabled to Activation, which waits for the activation animation. It then alternates between
 * MinesSpitting, which launches one pooled MineProjectile toward the next scattering point, and
 * SpittingPause, which waits delayBetweenMines. Once minesCount mines are out it plays
 * Deactivation and returns to Disabled. MyFixedUpdate advances one state step per fixed tick. Each
 * mine that finishes removes an equal share of the field's health.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;



public class MineFieldObject : BuildingObject
{
    /// <summary>
    /// States in the order a run passes through them; Disabled is both the start and the end.
    /// </summary>
    private enum MineFieldState
    {
        Disabled,
        Activation,
        MinesSpitting,
        SpittingPause,
        Deactivation,
    };

    // ==============================================================================

    private MineFieldState mfState;

    /// <summary>
    /// Yields each mine's landing point from the field's simulation position.
    /// </summary>
    public ScatteringFieldWithObjectsCollection MinesScattering;
    /// <summary>
    /// Its name is registered with the projectile pool under the key "mineFieldUnit", and
    /// LaunchMine takes mines from that pool.
    /// </summary>
    public HCString minePrefab;

    /// <summary>
    /// Starts at the configured value; StartMineField replaces it only with a positive argument,
    /// and the replacement stays for later runs.
    /// </summary>
    private float damageValue;
    private float delayBetweenMines;
    private int reachableBattleLayers;

    /// <summary>
    /// Both the number of launches per run and the divisor for the health share lost per finished
    /// mine.
    /// </summary>
    private int minesCount;
    /// <summary>
    /// Mines launched and not yet done; kept so visibility changes reach them.
    /// </summary>
    private List<MineProjectile> myMines;
    /// <summary>
    /// Mines launched so far in the current run; SwitchToActivation sets it back to zero.
    /// </summary>
    private int currentMineIndex;

    protected string ownCardId;

    private MineFieldAnimationController animationController;
    /// <summary>
    /// Null in Disabled and MinesSpitting; only the timed states create and poll it.
    /// </summary>
    private FixedDelayProcessor delayTimer;

    // ==============================================================================

    protected MineFieldComponentContainer MineFieldComponents { get { return components as MineFieldComponentContainer; } set { components = value; } }

    // ==============================================================================

    public override void PreInit()
    {
        base.PreInit();

        // Created here and, as a fallback, in CommonInit, so CommonInit and the animation
        // controller get a container.
        MineFieldComponents = new MineFieldComponentContainer(this);
    }

    protected override void CommonInit()
    {
        // Set before base.CommonInit so they are already in place when the base initialisation
        // runs.
        supressHealthIndicator = true;
        supressProgressIndicator = true;

        base.CommonInit();

        ArmedObjectConfigurator configurator = buildingConfigurator as ArmedObjectConfigurator;
        
        damageValue = configurator.OnShotDamage;                                            // damage per mine
        delayBetweenMines = configurator.DelayBetweenShotsInRound;
        reachableBattleLayers = Attributes.GetMaskByBattleLayers(configurator.ReachableBattleLayers);

        // Fallback for the case where PreInit did not create the container before the first
        // initialisation.
        if (MineFieldComponents == null && !initialized)
        {
            MineFieldComponents = new MineFieldComponentContainer(this);
        }

        myMines = new List<MineProjectile>();

        ShowHealthIndicator(false);
        ShowProgressBar(true);

        // Must follow the container setup, because the controller receives MineFieldComponents.
        ReplaceAnimationController<MineFieldAnimationController>();

        Player owner = GetOwner();
        int playerId = owner.GetId();
        // Reserves the pool before any launch, so LaunchMine can fetch mines by this key.
        BattleControllers.GetProjectilesController().ReservePoolForKey("mineFieldUnit", minePrefab.ToString());

        SwitchToDisabled();
    }

    // ==============================================================================

    protected void ReplaceAnimationController<TAnimationType>() where TAnimationType : MineFieldAnimationController, new()
    {
        // The new() constraint lets a subclass swap in its own controller type, which is then
        // bound to this object and its components.
        animationController = new TAnimationType();
        animationController.SetOwner(this);
        animationController.SetComponents(MineFieldComponents);
    }

    // ==============================================================================

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        ProcessStates();
    }

    // ==============================================================================

    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();

        ShowProgressBar(false);
        ShowHealthIndicator(false);

        SwitchToDisabled();
    }

    // ==============================================================================

    public override void ApplyOwner()
    {
        base.ApplyOwner();
    }

    // ==============================================================================

    void OnProjectileDone(Projectile proj)
    {
        myMines.Remove(proj as MineProjectile);

        // Each finished mine costs one share of MaxHealth. For example, with 100 and 4 mines each
        // share is 25, so the fourth finished mine brings health to zero.
        float ratio = MaxHealth / minesCount;

        TakeDamage(ratio, null, null);

        // Clears any leftover below half a share, for example a remainder from uneven division, so
        // the last mine still ends the field.
        if (IsAlive() && Health < ratio / 2)
            TakeDamage(Health, null, null);
    }

    // ==============================================================================

    public void StartMineField(int minesCount, float _damageValue = 0, string ownCardId = null)        // If == 0 - use default value
    {
        this.minesCount = minesCount;

        // Zero or a negative value keeps the current damageValue.
        if (_damageValue > 0)
            damageValue = _damageValue;

        AudioController.Play("mine_deploy", transform.position, null);

        this.ownCardId = ownCardId;

        // Starts the run; SwitchToActivation also resets the launch index.
        SwitchToActivation();
    }

    // ==============================================================================

    private void LaunchMine(int mineIndex)
    {
        // If the pool returns no MineProjectile, nothing is launched, but ProcessMinesSpitting
        // still counts the index.
        MineProjectile proj = BattleControllers.GetProjectilesController().GetObjectForKey("mineFieldUnit") as MineProjectile;
        if (proj != null)
        {
            myMines.Add(proj);

            // Lets OnProjectileDone remove this mine and charge the field's health share.
            proj.ProjectileDoneObserver.Subscribe(OnProjectileDone);

            proj.SetOwnCardId(ownCardId);
            proj.SetDamageValue(damageValue);
            proj.SetOwnerId(GetOwner().GetId());
            proj.BattleLayerMask = reachableBattleLayers;
            // The mine starts from the first weapon base and takes the field's current visibility.
            proj.Attach(MineFieldComponents.weaponBasesTf[0]);
            proj.SetVisible(IsVisible()); 

            Vector3 startPoint = this.GetSimulationPosition();
            Vector3 point = MinesScattering.GetNextPoint(startPoint);

            proj.SetDestinationPoint(point);

            proj.Launch(null);
        }
    }

    // ==============================================================================

    private void ProcessStates()
    {
        switch (mfState)
        {
            case MineFieldState.Disabled:
            {
                ProcessDisabled();
            } break;
            case MineFieldState.Activation:
            {
                ProcessActivation();
            } break;
            case MineFieldState.Deactivation:
            {
                ProcessDeactivation();
            } break;
            case MineFieldState.MinesSpitting:
            {
                ProcessMinesSpitting();
            } break;
            case MineFieldState.SpittingPause:
            {
                ProcessSpittingPause();
            } break;
        }
    }

    /// <summary>
    /// Nothing happens until StartMineField switches to Activation.
    /// </summary>
    private void ProcessDisabled()
    {
        
    }

    private void ProcessActivation()
    {
        delayTimer.FixedUpdate();
        if (delayTimer.Check())
        {
            SwitchToMinesSpitting();
        }
    }

    private void ProcessDeactivation()
    {
        delayTimer.FixedUpdate();
        if (delayTimer.Check())
        {
            SwitchToDisabled();
        }
    }

    private void ProcessMinesSpitting()
    {
        // Launches one mine per visit, then pauses. A pause also follows the last mine before the
        // next visit moves on to Deactivation. With minesCount 0, the run goes straight to
        // Deactivation.
        if (currentMineIndex < minesCount)
        {
            LaunchMine(currentMineIndex);
            currentMineIndex++;

            SwitchToSpittingPause();
        }
        else
        {
            SwitchToDeactivation();
        }
    }

    private void ProcessSpittingPause()
    {
        delayTimer.FixedUpdate();
        if (delayTimer.Check())
        {
            SwitchToMinesSpitting();
        }
    }

    // ==============================================================================

    private void SwitchToDisabled()
    {
        mfState = MineFieldState.Disabled;

        delayTimer = null;
    }

    private void SwitchToActivation()
    {
        mfState = MineFieldState.Activation;

        var animationController = this.animationController as MineFieldAnimationController;

        float idleAnimationLength = animationController.GetActivationTime();

        // The wait lasts as long as the activation animation, so spitting begins when it ends.
        delayTimer = new FixedDelayProcessor(idleAnimationLength);
        delayTimer.Reset();

        animationController.PlayActivation();

        currentMineIndex = 0;
    }

    private void SwitchToDeactivation()
    {
        mfState = MineFieldState.Deactivation;

        var animationController = this.animationController as MineFieldAnimationController;

        float animationLength = animationController.GetDeactivationTime();

        delayTimer = new FixedDelayProcessor(animationLength);
        delayTimer.Reset();

        animationController.PlayDeactivation();
    }

    private void SwitchToMinesSpitting()
    {
        mfState = MineFieldState.MinesSpitting;

        // Spitting is not timed; the pause state creates its own timer.
        delayTimer = null;

        var animationController = this.animationController as MineFieldAnimationController;
        animationController.PlayMinesSpitting();
    }

    private void SwitchToSpittingPause()
    {
        mfState = MineFieldState.SpittingPause;

        delayTimer = new FixedDelayProcessor(delayBetweenMines);
        delayTimer.Reset();
    }

    // ==============================================================================

    protected override void EnableEssentialAnimations(bool enable)
    {
        base.EnableEssentialAnimations(enable);

        // Either may be missing, in which case only the base behaviour runs.
        if (MineFieldComponents != null && MineFieldComponents.animation != null)
        {
            MineFieldComponents.animation.enabled = enable;
        }
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
        // Keeps mines that are still live in step with the field's visibility.
        foreach (MineProjectile proj in myMines)
        {
            proj.SetVisible(visible);
        }
    }
}
