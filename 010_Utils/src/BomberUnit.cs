/*
 * A flying bomber that switches between a Bomb mode and a Move mode through one external action,
 * which is renamed between "bomb" and "fly" as the mode changes. In Bomb mode, target and move
 * orders only aim the weapon and, for targets, push a bomber attack task. In Move mode it takes
 * defend move tasks like a ground unit. OnBombIt does not change the mode itself but sends a
 * lock-step BomberModeCommand; OnFinishBombIt flips the mode. StartStrike places the unit on a
 * straight pass over a bombing point, and OnMoverDone destroys it once a started strike reaches
 * the end of that pass.
 */
using System;
using UnityEngine;

public class BomberUnit : Unit
{
    /// <summary>
    /// The unit's two modes; the external action's current name always mirrors the active mode.
    /// </summary>
    private enum BomberInternalState
    {
        Move,
        Bomb
    }

    private const string ACTION_FLY_NAME = "fly";
    private const string ACTION_BOMB_NAME = "bomb";

    public float minimalFlightHeight = 20f;
    /// <summary>
    /// Total length of a strike pass, centred on the bombing point: with 200 the unit starts 100
    /// units before the point and ends 100 units past it.
    /// </summary>
    public float flightDistance = 200f;

    private BomberInternalState biState;

    public HCString[] bombPrefabNames;
    /// <summary>
    /// Set by StartStrike so that OnMoverDone treats the end of the mover's path as the end of the
    /// strike; nothing shown here clears it.
    /// </summary>
    private bool strikeIsStarted;

    /// <summary>
    /// Copied from the configurator's MaxSpeed during CommonInit.
    /// </summary>
    public float Speed { get; private set; }

    /// <summary>
    /// Hides the base accessor with a typed cast; the 'as' cast yields null until
    /// ReplaceTiltController has installed a WingedTiltController.
    /// </summary>
    protected new WingedTiltController GetTiltController()
    {
        return base.GetTiltController() as WingedTiltController;
    }

    protected new BomberAnimationController GetAnimationController()
    {
        return base.GetAnimationController() as BomberAnimationController;
    }

    protected new BomberWeaponController GetWeaponController(int controllerIndex = 0)
    {
        return base.GetWeaponController(controllerIndex) as BomberWeaponController;
    }

    protected override void CommonInit()
    {
        // Set before the base call so the base initialisation sees it.
        restrictCommonInit = true;
        base.CommonInit();

        IsAffectedByFogOfWar = false;
        Speed = unitConfigurator.MaxSpeed;

        this.ReplaceTiltController<WingedTiltController>();
        // Must follow ReplaceTiltController, or the typed getter's cast would return null.
        GetTiltController().HorizontalTiltAngularVelocity = 15f;

        // Exactly one weapon controller is installed, so every later lookup uses index 0.
        this.ReplaceWeaponControllers<BomberWeaponController>(1);

        // Configures the newly installed controller; the settings a base weapon controller may
        // have had do not carry over.
        GetWeaponController(0).SetParams(new WeaponConfigurator(unitConfigurator), AC);
        GetWeaponController(0).ProjectilePrefabNames = HCString.ConvertCollection(bombPrefabNames);

        this.ReplaceAnimationController<BomberAnimationController>();
        GetAnimationController().EngineAngularVelocity = 45f;

        this.ReplaceMover<BomberMover>();
        this.ReplaceObjectBehavior<UnitBehaviorDefend>();

        // Clears every inherited action so the bomb/fly action is the only external action.
        ExternalActions.RemoveAll();

        // The ability is registered as "bomb"; SwitchToState finds it by its current name and
        // renames it, so the name must match biState or GetAction returns the wrong entry or
        // nothing.
        ExternalActions.AddAction(ACTION_BOMB_NAME, "unit ability", OnBombIt);

        // Starts in Bomb mode, which matches the action being registered under the bomb name.
        biState = BomberInternalState.Bomb;
    }

    /// <summary>
    /// Renames the action from the current mode's name to the new mode's name, so it expects to be
    /// called with the other mode. Entering Move also clears the weapon target by passing a null
    /// Vector3?.
    /// </summary>
    void SwitchToState(BomberInternalState state)
    {
        switch (state)
        {
            case BomberInternalState.Move:
                Action action = ExternalActions.GetAction(ACTION_BOMB_NAME);
                action.Name = ACTION_FLY_NAME;
                GetWeaponController().SetTarget(default(Vector3?));
                break;
            case BomberInternalState.Bomb:
                Action actionBomb = ExternalActions.GetAction(ACTION_FLY_NAME);
                actionBomb.Name = ACTION_BOMB_NAME;
                break;
        }

        biState = state;
    }

    /// <summary>
    /// Bomb mode idles with the bomber idle task; Move mode idles like a defender.
    /// </summary>
    public override AITaskBase GetDefaultMovementTask()
    {
        AITaskBase task = null;
        if (biState == BomberInternalState.Bomb)
        {
            task = AITaskFactory.AiTaskBomberIdle(this);
        }
        else
        {
            task = AITaskFactory.AiTaskDefendIdle(this);
        }

        return task;
    }

    /// <summary>
    /// Only acts in Bomb mode; in Move mode target orders are ignored. The target's position is
    /// read once, so the attack task and weapon aim at where the target was at the time of the
    /// call.
    /// </summary>
    public override void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false, int controllerIndex = -1)
    {
        if (biState == BomberInternalState.Bomb)
        {
            Vector3 targetPosition = target.GetSimulationPosition();

            // Calls PurgeMovementTasks(1), then PurgeMovementTasks(0) unless the top task is an
            // AITaskBomberIdle. This keeps an idle task beneath the new attack task.
            PurgeMovementTasks(1);

            if (!(PeekMovementTask() is AITaskBomberIdle))
            {
                PurgeMovementTasks(0);
            }

            PushMovementTask(AITaskFactory.AiTaskBomberAttack(this, targetPosition));

            GetWeaponController().SetTarget(targetPosition);
        }
    }

    /// <summary>
    /// In Move mode the task stack is replaced by one defend move. In Bomb mode no task is pushed;
    /// the stack is trimmed as in SetTarget and only the weapon is aimed at the point.
    /// </summary>
    public override void DoMoveUnit(Vector3 destPoint)
    {
        if (biState == BomberInternalState.Move)
        {
            PurgeMovementTasks(0);
            PushMovementTask(AITaskFactory.AiTaskDefendMove(this, destPoint));
        }
        else
        {
            PurgeMovementTasks(1);
            if (!(PeekMovementTask() is AITaskBomberIdle))
            {
                PurgeMovementTasks(0);
            }

            GetWeaponController().SetTarget(destPoint);
        }
    }

    /// <summary>
    /// Callback of the external action. It routes the mode change through the lock-step controller,
    /// tagged with the current battle move number, the owner's id and this unit's id, instead of
    /// calling SwitchToState directly.
    /// </summary>
    void OnBombIt()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(new BomberModeCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId()));
    }

    /// <summary>
    /// Toggles the mode, which renames the action and, when entering Move, clears the weapon
    /// target.
    /// </summary>
    void OnFinishBombIt()
    {
        if (biState == BomberInternalState.Bomb)
        {
            SwitchToState(BomberInternalState.Move);
        }
        else
        {
            SwitchToState(BomberInternalState.Bomb);
        }
    }

    /// <summary>
    /// Reports the bomber type string from the game options instead of a description of the object.
    /// </summary>
    public override string ToString()
    {
        return GameOptions.GetInstance().bomberType;
    }

    /// <summary>
    /// Left empty, so behaviour type requests are ignored and the UnitBehaviorDefend set in
    /// CommonInit stays.
    /// </summary>
    public override void SetBehaviorType(string value)
    {
    }

    /// <summary>
    /// Builds the pass on the ground plane. The bombing point is projected to y = 0, and rays go
    /// from it along incomingVector and along its opposite. Unity normalises ray directions, so
    /// each end lies exactly flightDistance / 2 away. With bombingPoint (50, 10, 0), incomingVector
    /// (1, 0) and flightDistance 200, the unit starts at (150, 0, 0) and flies to (-50, 0, 0).
    /// </summary>
    public void StartStrike(Vector3 bombingPoint, Vector2 incomingVector, float damagePerBomb, string ownCardId = null)
    {
        // Each strike starts at full health.
        Health = MaxHealth;
        SetVisible(false);
        SetVisible(true);

        Vector3 flyVector = bombingPoint;
        flyVector.y = 0;
        float flightHalfDistance = flightDistance / 2;

        Vector3 comingPoint = new Ray(flyVector, new Vector3(incomingVector.x, 0, incomingVector.y)).GetPoint(flightHalfDistance);
        Vector3 goingPoint = new Ray(flyVector, new Vector3(-incomingVector.x, 0, -incomingVector.y)).GetPoint(flightHalfDistance);

        // The unit jumps to the start of the pass and the mover heads to its end, while the weapon
        // aims at the original bombing point, including its height.
        SetObjectPosition(comingPoint);
        moverController.SetDestination(goingPoint);

        BomberWeaponController wc = GetWeaponController(0);
        wc.SetTarget(bombingPoint);
        wc.Damage = damagePerBomb;
        wc.OwnCardId = ownCardId;

        strikeIsStarted = true;
        AudioController.Play("bomber", transform);
    }

    /// <summary>
    /// After a strike has started, the mover finishing the pass removes the bomber by dealing
    /// damage equal to its full health.
    /// </summary>
    protected override void OnMoverDone()
    {
        base.OnMoverDone();
        if (strikeIsStarted)
        {
            TakeDamage(MaxHealth);
        }
    }
}
