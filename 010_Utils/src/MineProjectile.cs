/*
 * Drives one pooled mine through a flight-and-trigger cycle. Launch places it in the world and
 * flies it on a ballistic arc to a set destination. When the mover finishes it plays an activation
 * animation, then becomes Ready. In that state each fixed tick asks its PassiveMineScanner for
 * targets. The first time any target is alive and neither its owner nor an ally, the mine damages
 * every live target in the list. It then plays the detonation animation and marks the projectile
 * Done before hiding itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Logic.Battle.TowerDefense.Controlled.Weaponry;

public class MineProjectile : Projectile
{
    /// <summary>
    /// Disabled is both the idle pooled state and the final state after an explosion.
    /// </summary>
    private enum MineState
    {
        Disabled,
        Activating,
        Ready,
        Explosion,
    }

    // ==============================================================================

    private MineState mpState;

    private MineAnimationController animationController;
    /// <summary>
    /// Its reach follows BattleLayerMask and its range follows the configured area radius; it only
    /// reports targets and does not seek.
    /// </summary>
    private PassiveMineScanner victimsScanner;

    private float damageValue;
    /// <summary>
    /// The player id that the hostility check compares against; CheckVictimsInRange treats this
    /// owner and its allies as non-triggering.
    /// </summary>
    private int ownerId;
    private Vector3 destinationPoint;
    private float movementSpeed;

    /// <summary>
    /// Null in Disabled and Ready; Activating and Explosion create it from animation lengths.
    /// </summary>
    private FixedDelayProcessor delayTimer;

    // ==============================================================================

    protected MineComponentsContainer MineComponents { get { return components as MineComponentsContainer; } set { components = value; } }

    // ==============================================================================

    protected override void CommonInit()
    {
        base.CommonInit();

        MineComponents = new MineComponentsContainer(this);

        AreaTargetProjectileConfigurator configurator = projectileConfigurator as AreaTargetProjectileConfigurator;
        movementSpeed = configurator.Velocity;

        victimsScanner = new PassiveMineScanner();
        // Copies the mask now; later mask changes reach the scanner through the BattleLayerMask
        // setter.
        victimsScanner.ReachableBattleLayersMask = BattleLayerMask;
        victimsScanner.SetComponents(components);

        victimsScanner.EnableSeek(false);
        victimsScanner.SetScanningRange(configurator.AreaRadius);

        // Connects the collider to the scanner, which supplies the target list for triggering and
        // damage.
        MineComponents.weaponCollider.Init(victimsScanner);

        animationController = new MineAnimationController();
        animationController.SetObject(MineComponents.own);

        // Leaves mines out of the checksum.
        IncludeInCheckSum = false;

        // Starts hidden until a launch makes it visible.
        SwitchToDisabled();
    }

    // ==============================================================================

    public void SetOwnerId(int _ownerid)
    {
        ownerId = _ownerid;
    }

    public void SetDamageValue(float _damageValue)
    {
        damageValue = _damageValue;
    }    

    public void SetDestinationPoint(Vector3 destinationPoint)
    {
        this.destinationPoint = destinationPoint;
    }

    public override void Launch(ShooterController launcher)
    {
        // Callers set the destination, damage and owner before calling, since the mover reads
        // destinationPoint here.
        base.Launch(launcher);

        GameWorld.GetInstance().PlaceObject(MineComponents.own, null);

        ReplaceMover<BallisticTrajectoryMover>();

        BallisticTrajectoryMover btm = GetMover() as BallisticTrajectoryMover;
        // A fixed -45 initial angle and the configured speed shape the arc toward the destination.
        btm.InitialAngle = -45;
        btm.MovementSpeed = movementSpeed;
        btm.ForceLookForward = false;
        btm.SetDestination(destinationPoint);

        Activate();

        // The blinker runs in flight, runs again from Ready and stops at the explosion.
        StartBlinker();
    }

    private void Detonate()
    {
        List<ObvoNexGameObject> victimsList = victimsScanner.GetTargetsList();

        int cnt = victimsList.Count;
        Vector3 mineLocation = gameObject.transform.position;

        // Every live target in the list is hit, including ones owned by the owner or allies; only
        // triggering is limited to hostiles.
        for (int i = 0; i < cnt; ++i)
        {
            ObvoNexGameObject detectedObj = victimsList[i];
            if (detectedObj.IsAlive())
            {
                detectedObj.TakeDamage(damageValue, null, ownCardId);
            }
        }

        // Cleared after use, so the next launch needs SetOwnCardId again.
        ownCardId = null;
    }

    private bool CheckVictimsInRange()
    {
        bool hasVictims = false;
        List<ObvoNexGameObject> victimsList = victimsScanner.GetTargetsList();

        Vector3 mineLocation = gameObject.transform.position;
        
        int cnt = victimsList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            ObvoNexGameObject detectedObj = victimsList[i];
            if (detectedObj.IsAlive())
            {
                int p_id = detectedObj.GetOwner().GetId();
                // A target counts only if its owner id differs from ownerId and the players
                // controller does not call the two allies. The loop keeps going after a match but
                // returns the same result.
                if (!((p_id == ownerId) || BattleControllers.GetPlayersController().AreAllies(p_id, ownerId)))
                    hasVictims = true;
            }
        }

        return hasVictims;
    }

    // ==============================================================================

    public override void Attach(Transform parentTf)
    {
        base.Attach(parentTf);

        animationController.PlayIdle();
    }

    // ==============================================================================

    protected override void OnMoverDone()
    {
        base.OnMoverDone();

        // Stops further movement so the mine stays where it landed.
        ReplaceMover<DoNothingMover>();

        State = ObjectState.Idle;

        // The activation timer starts only on landing, so a mine cannot trigger in flight.
        SwitchToActivating();
    }

    // ==============================================================================

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        ProcessState();
    }

    private void ProcessState()
    {
        switch (mpState)
        {
            case MineState.Disabled:
            {
                ProcessDisabled();
            } break;
            case MineState.Activating:
            {
                ProcessActivating();
            } break;
            case MineState.Ready:
            {
                ProcessReady();
            } break;
            case MineState.Explosion:
            {
                ProcessExplosion();
            } break;
        }   
    }

    private void ProcessDisabled()
    {
        
    }

    private void ProcessActivating()
    {
        delayTimer.FixedUpdate();
        if (delayTimer.Check())
        {
            SwitchToReady();
        }
    }

    private void ProcessReady()
    {
        // Checked every fixed tick while Ready; nothing times out, so an untriggered mine stays
        // Ready.
        if (CheckVictimsInRange())
        {
            Detonate();
            SwitchToExplosion();
        }
    }

    private void ProcessExplosion()
    {
        if (delayTimer != null)
        {
            delayTimer.FixedUpdate();
            if (delayTimer.Check())
            {
                // Marked Done only after the detonation animation. If the timer is null, the mine
                // is disabled without being marked Done.
                ProjectileState = ProjectileInternalState.Done;
                SwitchToDisabled();
            }
        }
        else
        {
            SwitchToDisabled();
        }
    }

    private void SwitchToDisabled()
    {
        mpState = MineState.Disabled;
        delayTimer = null;
        SetVisible(false);
    }

    private void SwitchToActivating()
    {
        mpState = MineState.Activating;

        float activatingAnimationLength = animationController.GetActivationTime();

        delayTimer = new FixedDelayProcessor(activatingAnimationLength);
        delayTimer.Reset();

        animationController.PlayActivation();
    }


    private void SwitchToReady()
    {
        mpState = MineState.Ready;
        
        delayTimer = null;
        StartBlinker();
    }

    private void SwitchToExplosion()
    {
        StopBlinker();

        mpState = MineState.Explosion;

        float idleAnimationLength = animationController.GetDetonationTime();

        delayTimer = new FixedDelayProcessor(idleAnimationLength);
        delayTimer.Reset();
        
        animationController.PlayDetonation();
    }

    protected override void EnableEssentialAnimations(bool enable)
    {
        if (MineComponents != null)
        {
            // Includes inactive children but toggles only the first Animation found.
            Animation[] animations = GetComponentsInChildren<Animation>(true);
            if (animations.Length > 0)
            {
                animations[0].enabled = enable;
            }
        }
    }

    // ==============================================================================
    #region Battlelayers
    public override int BattleLayerMask 
    {
        get { return base.BattleLayerMask; }
        set {
            base.BattleLayerMask = value;
            // The scanner is null until CommonInit, so early assignments only reach the base.
            if (victimsScanner != null)
            {
                victimsScanner.ReachableBattleLayersMask = base.BattleLayerMask;
            }
        }
    }
    #endregion
    // ==============================================================================
    #region Blinkers
    private void StartBlinker()
    {
        // A missing atlas animation makes both blinker methods do nothing.
        if (MineComponents.atlasAnimation)
        {
            MineComponents.atlasAnimation.Play();
            MineComponents.atlasAnimation.gameObject.SetActive(true);
        }
    }
    private void StopBlinker()
    {
        if (MineComponents.atlasAnimation)
        {
            MineComponents.atlasAnimation.Stop();
            MineComponents.atlasAnimation.gameObject.SetActive(false);
        }
    }
    #endregion
}
