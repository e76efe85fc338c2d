/*
 * A missile launcher that must deploy before it can fire. It drives a six-state machine from
 * MyFixedUpdate: ProcessTransform finishes deployments, then ProcessAutoStateSwitching starts new
 * ones. After a move ends, it deploys by switching to passive behaviour and an obstacle mover and
 * enabling the weapon; once the weapon reports Enabled it is Transformed. A move order while
 * deployed is kept in pointToMove and starts undeployment; after the weapon disables, the saved
 * behaviour and a pathfinding mover return and the pending move is issued. Losing a target sends
 * it back to its last ordered destination, and delivery forces undeployment.
 */
using UnityEngine;

using System;

public class MissileLauncherUnit : Unit
{
    private enum MissileLauncherInternalState
    {
        Move,
        ReadyToMove,
        TransformingTo,
        TransformingToAndStartFire,
        Transformed,
        TransformingFrom
    }

    /// <summary>
    /// A move order that arrived while not in Move; it is issued once the unit is ReadyToMove and
    /// cleared when DoMoveUnit runs in Move.
    /// </summary>
    private Vector3? pointToMove;
    /// <summary>
    /// The last destination ordered in any state, used by ProcessTargetLoss to send the unit back.
    /// </summary>
    private Vector3 storedPosition;
    /// <summary>
    /// The top movement task when a target was acquired. Non-null means a return to storedPosition
    /// is still due.
    /// </summary>
    private AITaskBase oldTask;

    private MissileLauncherInternalState mliState;

    /// <summary>
    /// True between PrepareToDelive and Delivered; it stops auto-deployment when the mover reaches
    /// its destination.
    /// </summary>
    private bool isDeliverModeNow;
    /// <summary>
    /// The behaviour type saved while deployed, so it can be restored afterwards. SetBehaviorType
    /// overwrites it in deployed states.
    /// </summary>
    private Type moveUnitBehavior;

    public HCString[] missilePrefabNames;

    public ScatteringFieldWithObjectsCollection shooterScattering;

    protected new MissileLauncherWeaponController GetWeaponController(int controllerIndex = 0)
    {
        return base.GetWeaponController(controllerIndex) as MissileLauncherWeaponController;
    }

    public override void PreInit()
    {
        base.PreInit();
    }

    protected override void CommonInit()
    {
        base.CommonInit();
        this.ReplaceWeaponControllers<MissileLauncherWeaponController>(1);
        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);
        GetWeaponController(0).ProjectilePrefabNames = HCString.ConvertCollection(missilePrefabNames);
        GetWeaponController(0).ShooterScattering = shooterScattering;
        mliState = MissileLauncherInternalState.Move;
        // The weapon starts disabled, since it only becomes usable through deployment.
        GetWeaponController(0).Enable(false, false);
    }

    void OnFinishTransformCommand()
    {
        StartTransform();
    }

    /// <summary>
    /// Only Move and Transformed start a transition; calls during TransformingTo, TransformingFrom
    /// or ReadyToMove do nothing.
    /// </summary>
    void StartTransform()
    {
        switch (mliState)
        {
            case MissileLauncherInternalState.Move:
                PurgeMovementTasks(0);
                // The current behaviour's type is saved before it is replaced with the passive
                // one.
                moveUnitBehavior = objectBehavior.GetType();
                this.ReplaceObjectBehavior<UnitBehaviorPassive>();
                this.ReplaceMover<NavMeshObstacleMover>();
                mliState = MissileLauncherInternalState.TransformingTo;
                GetAnimationController().Enable(false);
                GetWeaponController(0).Enable(true, true);
                break;
            case MissileLauncherInternalState.Transformed:
                PurgeMovementTasks(0);
                mliState = MissileLauncherInternalState.TransformingFrom;
                GetWeaponController(0).Enable(false, true);
                break;
        }
    }

    void ProcessTransform()
    {
        if (mliState == MissileLauncherInternalState.TransformingTo ||
            mliState == MissileLauncherInternalState.TransformingToAndStartFire)
        {
            // The weapon reporting Enabled is the signal that deployment has finished.
            if (GetWeaponController(0).Enabled)
            {
                // Read before the state is overwritten; a fire order that arrived mid-deployment
                // is then passed to the owner.
                bool needToStartFire = mliState == MissileLauncherInternalState.TransformingToAndStartFire;
                mliState = MissileLauncherInternalState.Transformed;
                if (needToStartFire)
                {
                    GetOwner().StartFireWithUnit(this, GetWeaponController(0));
                }
            }
        }

        // Undeployment finishes once the weapon reports disabled.
        if (mliState == MissileLauncherInternalState.TransformingFrom && !GetWeaponController(0).Enabled)
        {
            // Only Attack, Hold and Defend are restored; any other saved type, or null, leaves the
            // passive behaviour in place.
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
            this.ReplaceMover<PathFindingMover>();
            mliState = MissileLauncherInternalState.ReadyToMove;
            GetAnimationController().Enable(true);
        }
    }

    /// <summary>
    /// With no pending move, a unit in Move deploys as soon as its mover reaches its destination,
    /// unless it is being delivered. With a pending move, a Transformed unit starts undeploying,
    /// and a ReadyToMove unit switches to Move and issues the stored move.
    /// </summary>
    void ProcessAutoStateSwitching()
    {
        if (pointToMove == null)
        {
            if (mliState != MissileLauncherInternalState.Move) return;
            if (GetMover().IsDestinationReached() && !isDeliverModeNow)
            {
                StartTransform();
            }
        }
        else
        {
            switch (mliState)
            {
                case MissileLauncherInternalState.Transformed:
                    StartTransform();
                    break;
                case MissileLauncherInternalState.ReadyToMove:
                    // Set before DoMoveUnit so the call takes its Move branch, which pushes the
                    // task and clears pointToMove instead of storing the point again.
                    mliState = MissileLauncherInternalState.Move;
                    if (IsAlive()) DoMoveUnit(pointToMove.Value);
                    break;
            }
        }
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        ProcessTransform();
        ProcessAutoStateSwitching();

        // Also covers a target that vanished without an OnTargetLost call: with no target by
        // either check and a return pending, the unit heads back.
        if (!HasTarget(0) && !HasTarget(0, false) && oldTask != null)
        {
            ProcessTargetLoss();
        }
    }


    public override void DoMoveUnit(Vector3 destPoint)
    {
        storedPosition = destPoint;
        if (mliState == MissileLauncherInternalState.Move)
        {
            PurgeMovementTasks(0);
            // The move task comes from the current behaviour, so Attack, Hold and Defend can each
            // move differently.
            PushMovementTask(objectBehavior.GetMoveTask(destPoint));
            pointToMove = null;
        }
        else
        {
            pointToMove = destPoint;
        }
    }

    /// <summary>
    /// Fires only when Transformed. During TransformingTo the order is stored as
    /// TransformingToAndStartFire, and ProcessTransform passes it to the owner once deployed. In
    /// other states it is only logged.
    /// </summary>
    public override void DoStartFire(WeaponController wc)
    {
        if (mliState == MissileLauncherInternalState.Transformed)
        {
            base.DoStartFire(wc);
        }
        else if (mliState == MissileLauncherInternalState.TransformingTo)
        {
            mliState = MissileLauncherInternalState.TransformingToAndStartFire;
        }
        else
        {
            DebugExtension.Log("MissileLauncher unit is already start transformation");
        }
    }

    public override string ToString()
    {
        return GameOptions.GetInstance().missileLauncherType;
    }

    protected override void PrepareToDie()
    {
        // Guards against a second death, so the attached missiles are removed once.
        if (State == ObjectState.Dying || State == ObjectState.Dead) return;
        base.PrepareToDie();
        GetWeaponController(0).RemoveAllAttachedMissiles();
    }

    /// <summary>
    /// In Move or ReadyToMove the base changes behaviour right away. While deployed or
    /// transforming, the passive behaviour stays; the choice is stored for restoration and
    /// listeners are still notified. Unknown values leave the stored type unchanged.
    /// </summary>
    public override void SetBehaviorType(string value)
    {
        if (mliState == MissileLauncherInternalState.Move ||
            mliState == MissileLauncherInternalState.ReadyToMove)
        {
            base.SetBehaviorType(value);
        }
        else
        {
            if (value.Equals(UnitBehaviorAttack.TypeString))
            {
                moveUnitBehavior = typeof(UnitBehaviorAttack);
            }
            else if (value.Equals(UnitBehaviorHold.TypeString))
            {
                moveUnitBehavior = typeof(UnitBehaviorHold);
            }
            else if (value.Equals(UnitBehaviorDefend.TypeString))
            {
                moveUnitBehavior = typeof(UnitBehaviorDefend);
            }

            behaviorChangedObserver.RaiseEvent(this);
        }
    }

    public override void EnableWeapons(bool enable, int controllerIndex = 0)
    {
        // Weapon enable requests are ignored unless fully deployed, so they cannot interfere with
        // deployment, which uses the weapon's Enabled state as its signal.
        if (mliState == MissileLauncherInternalState.Transformed) base.EnableWeapons(enable, controllerIndex);
    }

    protected override void OnTargetAcquired(WeaponController wc)
    {
        base.OnTargetAcquired(wc);
        oldTask = PeekMovementTask();
    }

    protected override void OnTargetLost(WeaponController wc)
    {
        base.OnTargetLost(wc);
        // Returns only when the controller has no target left by the HasTarget(false) check.
        if (!wc.HasTarget(false))
        {
            ProcessTargetLoss();
        }
    }

    /// <summary>
    /// Returns at most once per acquisition, because oldTask is cleared. If the unit is deployed,
    /// DoMoveUnit only stores the point, which then triggers undeployment and the move.
    /// </summary>
    protected void ProcessTargetLoss()
    {
        if (oldTask != null)
        {
            DoMoveUnit(storedPosition);
            oldTask = null;
        }
    }

    /// <summary>
    /// Forces TransformingFrom from any state and disables the weapon, so ProcessTransform later
    /// restores movement. isDeliverModeNow keeps the unit from deploying again when the mover
    /// reports its destination reached.
    /// </summary>
    public override void PrepareToDelive()
    {
        isDeliverModeNow = true;
        mliState = MissileLauncherInternalState.TransformingFrom;
        GetWeaponController(0).Enable(false, true);
        base.PrepareToDelive();
    }

    public override void Delivered()
    {
        base.Delivered();
        isDeliverModeNow = false;
    }
}
