/*
 * A scout that deploys when it stops, to look further. Deploying plays the Activation clip; when
 * that clip's length has passed, view range is multiplied by viewRangeMultiplier and a scan effect
 * is shown. A move order while deployed is stored and starts the Deactivation clip; when it ends,
 * the pathfinding mover returns, the view range resets and the stored move is issued.
 * MyFixedUpdate advances both delay timers before ProcessTransform checks them, then runs
 * ProcessAutoStateSwitching.
 */
using UnityEngine;

using System;

public class ScoutUnit : Unit
{
    private enum ScoutInternalState
    {
        Move,
        ReadyToMove,

        TransformingTo,
        TransformingFrom,

        Transformed
    }

    private ScoutInternalState siState;
    private Vector3? pointToMove;
    private Type moveUnitBehavior;

    /// <summary>
    /// Captured from viewRange in CommonInit; undeploying writes it back, overwriting any change
    /// made while deployed.
    /// </summary>
    private float baseViewRange;
    /// <summary>
    /// With a base view range of 30, the deployed range is 300.
    /// </summary>
    private float viewRangeMultiplier = 10;

    private AtlasAnimationController scanAnimation;

    /// <summary>
    /// Timers whose durations are the Activation and Deactivation clip lengths. They gate the state
    /// changes to the end of each animation.
    /// </summary>
    private FixedDelayProcessor activationAnimationDelay;
    private FixedDelayProcessor deactivationAnimationDelay;

    protected new ScoutAnimationController GetAnimationController()
    {
        return base.GetAnimationController() as ScoutAnimationController;
    }

    protected override void CommonInit()
    {
        base.CommonInit();
        // The weapon is configured but kept disabled.
        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);
        GetWeaponController(0).Enable(false, false);

        this.ReplaceTiltController<AirTiltController>();
        this.ReplaceAnimationController<ScoutAnimationController>();

        baseViewRange = viewRange;

        siState = ScoutInternalState.Move;
        GetAnimationController().SetOwnerIsActivated(false);
        pointToMove = null;
        moveUnitBehavior = null;

        // The scan effect is expected under a child named "FX_Root" and stays hidden until a
        // deployment completes.
        GameObject scanFxRootGo = GameObjectUtils.FindInChildren(components.own, "FX_Root");
        scanAnimation = scanFxRootGo.GetComponent<AtlasAnimationController>();
        GameObjectUtils.SetVisibleRecursively(scanAnimation.gameObject, false);

        activationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation["Activation"].length);
        deactivationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation["Deactivation"].length);
    }

    void StartTransform()
    {
        switch (siState)
        {
            case ScoutInternalState.Move:
                // The behaviour type is saved before the switch to passive, as in undeploying,
                // which restores it.
                PurgeMovementTasks(0);
                moveUnitBehavior = objectBehavior.GetType();
                this.ReplaceObjectBehavior<UnitBehaviorPassive>();
                this.ReplaceMover<NavMeshObstacleMover>();
                // Each timer is reset just before its clip starts, so the wait is measured from
                // the start of the animation.
                activationAnimationDelay.Reset();
                DgoComponents.animation.CrossFade("Activation");
                siState = ScoutInternalState.TransformingTo;
                GetAnimationController().Enable(false);
                break;
            case ScoutInternalState.Transformed:
                PurgeMovementTasks(0);
                // Unlike the missile launcher, the saved behaviour returns at the start of
                // undeployment; only Attack, Hold and Defend are recognised.
                if (moveUnitBehavior == typeof(UnitBehaviorAttack))
                {
                    this.ReplaceObjectBehavior<UnitBehaviorAttack>();
                }
                else if (moveUnitBehavior == typeof(UnitBehaviorHold))
                {
                    this.ReplaceObjectBehavior<UnitBehaviorHold>();
                }
                else if (moveUnitBehavior == typeof(UnitBehaviorDefend))
                {
                    this.ReplaceObjectBehavior<UnitBehaviorDefend>();
                }
                moveUnitBehavior = null;
                deactivationAnimationDelay.Reset();
                DgoComponents.animation.CrossFade("Deactivation");
                siState = ScoutInternalState.TransformingFrom;
                GetAnimationController().Enable(false);
                break;
        }
    }

    void ProcessTransform()
    {
        switch (siState)
        {
            // When the activation timer expires the unit becomes Transformed, resumes animation in
            // activated mode, widens its view range and starts the scan effect.
            case ScoutInternalState.TransformingTo:
                if (activationAnimationDelay.Check())
                {
                    siState = ScoutInternalState.Transformed;
                    GetAnimationController().SetOwnerIsActivated(true);
                    GetAnimationController().Enable(true);
                    viewRange = baseViewRange * viewRangeMultiplier;
                    GameObjectUtils.SetVisibleRecursively(scanAnimation.gameObject, true);
                    scanAnimation.Play();
                }
                break;
            case ScoutInternalState.TransformingFrom:
                if (deactivationAnimationDelay.Check())
                {
                    // The pathfinding mover returns only after the Deactivation clip ends, so the
                    // unit keeps the obstacle mover throughout the animation.
                    this.ReplaceMover<PathFindingMover>();
                    siState = ScoutInternalState.ReadyToMove;
                    GetAnimationController().SetOwnerIsActivated(false);
                    GetAnimationController().Enable(true);
                    viewRange = baseViewRange;
                    scanAnimation.Stop();
                    GameObjectUtils.SetVisibleRecursively(scanAnimation.gameObject, false);
                }
                break;
        }

    }

    /// <summary>
    /// Like the missile launcher, but without a delivery check: with no pending move the scout
    /// deploys on reaching its destination. With a pending move it undeploys from Transformed, or
    /// issues the move from ReadyToMove.
    /// </summary>
    void ProcessAutoStateSwitching()
    {
        if (pointToMove == null)
        {
            if (siState != ScoutInternalState.Move) return;
            if (GetMover().IsDestinationReached())
            {
                StartTransform();
            }
        }
        else
        {
            switch (siState)
            {
                case ScoutInternalState.Transformed:
                    StartTransform();
                    break;
                case ScoutInternalState.ReadyToMove:
                    // Set before DoMoveUnit so the call pushes a move task instead of storing the
                    // point again.
                    siState = ScoutInternalState.Move;
                    DoMoveUnit(pointToMove.Value);
                    break;
            }
        }
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        // Timers are advanced first so that ProcessTransform sees the current tick.
        activationAnimationDelay.FixedUpdate();
        deactivationAnimationDelay.FixedUpdate();

        ProcessTransform();
        ProcessAutoStateSwitching();
    }

    public override void DoMoveUnit(Vector3 destPoint)
    {
        // Only in Move is a task pushed; otherwise the point is stored and used once the scout is
        // ReadyToMove.
        if (siState == ScoutInternalState.Move)
        {
            PurgeMovementTasks(0);
            PushMovementTask(objectBehavior.GetMoveTask(destPoint));
            pointToMove = null;
        }
        else
        {
            pointToMove = destPoint;

        }
    }

    protected override void PrepareToDie()
    {
        // Guards against a second death before hiding the scan effect.
        if (State == ObjectState.Dying || State == ObjectState.Dead) return;
        base.PrepareToDie();
        scanAnimation.Stop();
        GameObjectUtils.SetVisibleRecursively(scanAnimation.gameObject, false);
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().scoutType;
    }
}
