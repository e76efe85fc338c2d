/*
 * Controls a hovering support unit whose weapons are drones held by four weapon controllers. The
 * unit switches between a mobile mode and a stationary mode. On reaching its destination it
 * transforms, swapping in a passive behavior and an obstacle mover, then emits its drones and
 * stays in Heal. A later move order is held in pointToMove while the drones are recalled, gathered
 * and collected; the platform then transforms back, restores the saved behavior and the
 * path-finding mover, and only then moves. Each fixed step first advances the animation delays,
 * then ProcessTransform finishes any running transformation, and then ProcessAutoStateSwitching
 * advances the rest of the cycle.
 */
using UnityEngine;

public class SupportPlatformUnit : Unit
{
    /// <summary>
    /// Number of drone weapon controllers; every loop over the controllers and every Are* check
    /// uses it.
    /// </summary>
    private const int WEAPON_CONTROLLERS_COUNT = 4;
    private const float HORIZONTAL_TILT_ANGULAR_VELOCITY = 10;

    // Определяем класс внутреннего состояния Support Platform
    private enum SupportPlatformInternalState
    {
        Move,
        ReadyToMove,
        TransformingTo, 
        TransformingFrom,
        Transformed,
        EmittingDrones,
        Heal,
        WaitingForDrones,
        ReceivingDrones
    }

    /// <summary>
    /// Destination of a move order received outside the Move state; null means no pending move. A
    /// newer order overwrites an older one.
    /// </summary>
    private Vector3? pointToMove;
    private SupportPlatformInternalState spiState;
    /// <summary>
    /// Behavior type saved on entering stationary mode and reapplied when the platform becomes
    /// mobile again.
    /// </summary>
    private System.Type moveUnitBehavior;
    /// <summary>
    /// Timers sized to the activation and deactivation clip lengths, so a transformation cannot
    /// complete before its clip has run.
    /// </summary>
    private FixedDelayProcessor activationAnimationDelay;
    private FixedDelayProcessor deactivationAnimationDelay;
    private static string activationAnimationName = "Activation";
    private static string deactivationAnimationName = "Deactivation";

    protected SupportPlatformAnimationController GetAnimationController()
    {
        return base.GetAnimationController() as SupportPlatformAnimationController;
    }

    protected SupportPlatformWeaponController GetWeaponController(int controllerIndex = 0)
    {
        return base.GetWeaponController(controllerIndex) as SupportPlatformWeaponController;
    }

    protected HoveringTiltController GetTiltController()
    {
        return base.GetTiltController() as HoveringTiltController;
    }

    /// <summary>
    /// Replaces the generic controllers with the support-platform variants. The animation component
    /// must contain clips named by activationAnimationName and deactivationAnimationName, because
    /// their lengths size the delays.
    /// </summary>
    protected override void CommonInit()
    {
        base.CommonInit();

        ReplaceAnimationController<SupportPlatformAnimationController>();

        // Создаем контроллеры оружия (в нашем случае оружием являются дроны)
        ReplaceWeaponControllers<SupportPlatformWeaponController>(WEAPON_CONTROLLERS_COUNT);

        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
        {
            // Each controller gets its own WeaponConfigurator built from the unit configuration.
            GetWeaponController(i).SetParams(new WeaponConfigurator(unitConfigurator), AC);
        }

        ReplaceTiltController<HoveringTiltController>();
        GetTiltController().HorizontalTiltAngularVelocity = HORIZONTAL_TILT_ANGULAR_VELOCITY;

        spiState = SupportPlatformInternalState.Move;
        pointToMove = null;

        // Drones are prepared only after every controller has its parameters.
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
        {
            GetWeaponController(i).PrepareDrones();
        }

        activationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation[activationAnimationName].length);
        deactivationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation[deactivationAnimationName].length);
    }

    /// <summary>
    /// Starts a transformation from Move (toward stationary) or from Transformed (toward mobile);
    /// in any other state it does nothing. Both directions drop pending movement tasks, restart the
    /// matching delay, cross-fade the clip and pause the animation controller until
    /// ProcessTransform completes the change.
    /// </summary>
    private void StartTransform()
    {
        switch(spiState)
        {
            // Платформа перестраивается в стационарный режим
            case SupportPlatformInternalState.Move:
                PurgeMovementTasks();

                // The current behavior type is saved here, and the passive behavior replaces it
                // until the platform is mobile again.
                moveUnitBehavior = objectBehavior.GetType();

                ReplaceObjectBehavior<UnitBehaviorPassive>();
                ReplaceMover<NavMeshObstacleMover>();

                activationAnimationDelay.Reset();
                DgoComponents.animation.CrossFade(activationAnimationName);

                spiState = SupportPlatformInternalState.TransformingTo;

                GetAnimationController().Enable(false);
                
                // Controllers are enabled at the start of the transformation, and ProcessTransform
                // waits until all of them report Enabled.
                for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                {
                    GetWeaponController(i).Enable(true);
                }
                break;

            // Платформа перестраивается в мобильный режим
            case SupportPlatformInternalState.Transformed:
                PurgeMovementTasks();

                deactivationAnimationDelay.Reset();
                DgoComponents.animation.CrossFade(deactivationAnimationName);

                spiState = SupportPlatformInternalState.TransformingFrom;

                GetAnimationController().Enable(false);

                for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                {
                    GetWeaponController(i).Enable(false);
                }
                break;
        }


    }

    /// <summary>
    /// Completes a transformation only when its delay has elapsed and the controllers have reached
    /// the matching enabled state; otherwise it retries on the next step.
    /// </summary>
    private void ProcessTransform()
    {
        // Если платформа перестраивается
        switch (spiState)
        {
            // В стационарный режим
            case SupportPlatformInternalState.TransformingTo:
                if (activationAnimationDelay.Check() && AreWeaponControllersEnabled())
                {
                    spiState = SupportPlatformInternalState.Transformed;

                    // The animation controller resumes in activated mode, and
                    // ProcessAutoStateSwitching, which runs next in the same fixed step, starts
                    // drone emission.
                    GetAnimationController().SetOwnerIsActivated(true);
                    GetAnimationController().Enable(true);
                }
                break;

            // В мобильный режим
            case SupportPlatformInternalState.TransformingFrom:
                if (deactivationAnimationDelay.Check() && !AreWeaponControllersEnabled())
                {
                    // Only the attack, hold and defend types are restored; any other saved type
                    // leaves the passive behavior in place.
                    if (moveUnitBehavior == typeof(UnitBehaviorAttack))
                    {
                        ReplaceObjectBehavior<UnitBehaviorAttack>();
                    }
                    else if (moveUnitBehavior == typeof(UnitBehaviorHold))
                    {
                        ReplaceObjectBehavior<UnitBehaviorHold>();
                    }
                    else if (moveUnitBehavior == typeof(UnitBehaviorDefend))
                    {
                        ReplaceObjectBehavior<UnitBehaviorDefend>();
                    }
                        
                    moveUnitBehavior = null;

                    ReplaceMover<PathFindingMover>();

                    // From ReadyToMove a pending pointToMove is issued by
                    // ProcessAutoStateSwitching; without one the platform stays in this state.
                    spiState = SupportPlatformInternalState.ReadyToMove;

                    GetAnimationController().SetOwnerIsActivated(false);
                    GetAnimationController().Enable(true);
                }
                break;
        }
    }

    /// <summary>
    /// Advances the cycle by at most one stage per call for most states, and each wait lasts until
    /// every controller reports done. For example, an order arriving in Heal takes Heal,
    /// WaitingForDrones, ReceivingDrones, TransformingFrom, ReadyToMove and Move across successive
    /// steps.
    /// </summary>
    private void ProcessAutoStateSwitching()
    {
        // Если нет задачи на передвижение
        if (!pointToMove.HasValue)
        {
            switch (spiState)
            {
                // Если платформа движется, но цель достигнута, то перестраиваемся в стационарный режим
                case SupportPlatformInternalState.Move:
                    // Reaching the destination with no new order is what triggers stationary mode.
                    if (GetMover().IsDestinationReached())
                    {
                        StartTransform();
                    }
                    break;

                // Если платформа перестроилась, то начинаем запускать дронов
                case SupportPlatformInternalState.Transformed:
                    for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                    {
                        GetWeaponController(i).EmitDrones();
                    }

                    spiState = SupportPlatformInternalState.EmittingDrones;
                    break;

                // Если дроны запустились, то начинаем их восстановление
                case SupportPlatformInternalState.EmittingDrones:
                    if (AreDronesEmitted())
                    {
                        spiState = SupportPlatformInternalState.Heal;
                    }
                    break;
            }
        }
        // Если нет задачи на переход в стационарный режим
        else
        {
            switch (spiState)
            {
                // Сначала перестраиваемся в мобильный режим
                case SupportPlatformInternalState.Transformed:
                    StartTransform();
                    break;

                // Когда дроны отстреливаются, отправляем на возвращение
                case SupportPlatformInternalState.EmittingDrones:
                    if (AreDronesEmitted())
                    {
                        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                        {
                            GetWeaponController(i).RequestDronesReturn();
                        }

                        spiState = SupportPlatformInternalState.WaitingForDrones;
                    }
                    break;

                // Перемещаемся к точке
                case SupportPlatformInternalState.ReadyToMove:
                    // State is set to Move first so that DoMoveUnit takes its immediate branch,
                    // pushes the task and clears pointToMove.
                    spiState = SupportPlatformInternalState.Move;
                    DoMoveUnit(pointToMove.Value);
                    break;

                // Отправляем дронов назад, для восстановления
                case SupportPlatformInternalState.Heal:
                    for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                    {
                        GetWeaponController(i).RequestDronesReturn();
                    }

                    spiState = SupportPlatformInternalState.WaitingForDrones;
                    break;

                // Если дроны собрались, то запрашиваем забор
                case SupportPlatformInternalState.WaitingForDrones:
                    if (AreDronesGathered())
                    {
                        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
                        {
                            GetWeaponController(i).CollectDrones();
                        }

                        spiState = SupportPlatformInternalState.ReceivingDrones;
                    }
                    break;

                // Если дроны собрались, то перестраиваемся в мобильный режим
                case SupportPlatformInternalState.ReceivingDrones:
                    if (AreDronesCollected())
                    {
                        // Setting Transformed first makes StartTransform take its branch toward
                        // mobile mode.
                        spiState = SupportPlatformInternalState.Transformed;
                        StartTransform();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Delays advance before the checks, so a delay can complete and be acted on in the same step.
    /// </summary>
    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();

        activationAnimationDelay.FixedUpdate();
        deactivationAnimationDelay.FixedUpdate();

        ProcessTransform();
        ProcessAutoStateSwitching();
    }

    /// <summary>
    /// In Move, the order replaces current movement at once. In every other state it is deferred
    /// through pointToMove until the drones are back and the platform is mobile.
    /// </summary>
    public override void DoMoveUnit(Vector3 destPoint)
    {
        if (spiState == SupportPlatformInternalState.Move)
        {
            PurgeMovementTasks();
            PushMovementTask(objectBehavior.GetMoveTask(destPoint));

            pointToMove = null;
        }
        else
        {
            pointToMove = destPoint;
        }
    }

    /// <summary>
    /// The display string comes from the game options' healer type, not from this instance.
    /// </summary>
    public override string ToString()
    {
        return GameOptions.GetInstance().healerType;
    }

    /// <summary>
    /// This and the three Are* checks below return true only when every controller reports the
    /// condition; each loop stops at the first controller that does not.
    /// </summary>
    protected bool AreWeaponControllersEnabled()
    {
        var res = true;

        // Проверяем, что все контроллеры разрешились.
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT && res; ++i)
        {
            res = res && GetWeaponController(i).Enabled;
        }

        return res;
    }

    protected bool AreDronesEmitted()
    {
        var res = true;

        // Проверяем, что все дроны разослались
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT && res; ++i)
        {
            res = res && GetWeaponController(i).AreDronesEmitted();
        }

        return res;
    }

    protected bool AreDronesGathered()
    {
        var res = true;

        // Проверяем, что все дроны собрались.
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT && res; ++i)
        {
            res = res && GetWeaponController(i).AreDronesGathered();
        }

        return res;
    }

    protected bool AreDronesCollected()
    {
        var res = true;

        // Проверяем, что все дроны собрались.
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT && res; ++i)
        {
            res = res && GetWeaponController(i).AreDronesCollected();
        }

        return res;
    }

    protected override void PrepareToDie()
    {
        // Returns early for a dying or dead unit, so the drones are detached only once.
        if (State == ObjectState.Dying || State == ObjectState.Dead)
        {
            return;
        }

        base.PrepareToDie();

        // Drones are detached after the base death handling has run.
        for (var i = 0; i < WEAPON_CONTROLLERS_COUNT; ++i)
        {
            GetWeaponController(i).DetachDrones();
        }
    }

    /// <summary>
    /// While the platform is mobile, the behavior is applied at once. In other states only the type
    /// is recorded, to be restored after the transform back, and an unrecognized string leaves the
    /// record unchanged. Observers are notified even though the active behavior object is not
    /// replaced.
    /// </summary>
    public override void SetBehaviorType(string value)
    {
        if (spiState == SupportPlatformInternalState.Move || spiState == SupportPlatformInternalState.ReadyToMove)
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
}
