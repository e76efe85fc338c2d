/*
 * Runs a player-owned landing base that turns reserve units into delivered units through a
 * scripted dropship sequence. Unit buttons are rebuilt from the owner's reserve counts, and each
 * one sends a lockstep battle command. Unit types queued while Idle go to the owner in a single
 * DeliverUnits call, and orderLocker blocks further queuing until BornUnit hands back the created
 * units. A state machine stepped from MyFixedUpdate then flies the dropship in, opens it, releases
 * the units one at a time through the AddUnit animation, closes it and flies it out before going
 * back to Idle. MyUpdate only smooths the dropship's drawn position between fixed steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandingBaseObject : BuildingObject
{
    #region settings

    #endregion settings
    #region public variables

    #endregion public variables
    #region internal variables
    /// <summary>
    /// One orderable unit: the action ID shown as a building ability, the callback that sends its
    /// order, and the reserve type whose count decides whether the action is offered.
    /// </summary>
    public class LBUnitDesc
    {
        public string StringID;
        public WeakDelegate._Delegate callBack;
        public UnitType unitType;

        public LBUnitDesc(string _StringID, WeakDelegate._Delegate _callback, UnitType _UnitType)
        {
            StringID = _StringID;
            callBack = _callback;
            unitType = _UnitType;
        }
    }

    /// <summary>
    /// Filled in CommonInit with six entries; RefreshActions and ResetActions walk it to add or
    /// remove the matching actions.
    /// </summary>
    private LBUnitDesc[] AvailableUnits;
    #endregion internal variables
    #region cached variables
    Transform tfm;
    /// <summary>
    /// The dropship's resting local position, read once in CommonInit; arrival ends there and
    /// departure starts there.
    /// </summary>
    private Vector3 SourcePosition;
    private Vector3 FromDropshipPosition;
    private Vector3 ToDropshipPosition;

    /// <summary>
    /// myTimer advances with fixed steps and decides when a flight ends; mySmoothTimer advances
    /// with frame time and only drives the drawn position.
    /// </summary>
    private float myTimer;
    private float mySmoothTimer;
    /// <summary>
    /// ArrivalTime is the flight length in seconds for both arrival and departure;
    /// ArrivalDestination is how far along local z the dropship starts before landing and ends
    /// after leaving.
    /// </summary>
    public float ArrivalTime;
    public float ArrivalDestination;
    public float TimeToUnload;

    /// <summary>
    /// Lets the first fixed step of ArrivalDropship remove the order actions once.
    /// </summary>
    private bool arrivalInit;

    /// <summary>
    /// Unit types queued while Idle and sent as one batch on the next idle fixed step.
    /// </summary>
    private List<UnitType> OrderedUnits;
    /// <summary>
    /// Units returned by BornUnit, released front to back during Spawn.
    /// </summary>
    private List<Unit> BornedUnits;
    /// <summary>
    /// The unit currently riding the unit mover, and the parent it had before, which is restored
    /// when its AddUnit animation finishes.
    /// </summary>
    private Unit TargetForDeliver;
    private Transform OldParentForTarget;
    /// <summary>
    /// Set when a batch is sent to DeliverUnits and cleared in BornUnit, so CanCreateUnit ignores
    /// orders in between.
    /// </summary>
    private bool orderLocker;
    /// <summary>
    /// Each delay runs for the length of its clip: Drop, AddUnit and Leave respectively.
    /// </summary>
    protected FixedDelayProcessor dropAnimationDelay;
    protected FixedDelayProcessor addUnitAnimationDelay;
    protected FixedDelayProcessor leaveUnitAnimationDelay;

    #endregion cached variables
    #region public properties
    /// <summary>
    /// Returns the components field cast with as, so it is null unless that field holds a
    /// LandingBaseComponentContainer.
    /// </summary>
    protected LandingBaseComponentContainer LandingBaseComponents
    {
        get { return components as LandingBaseComponentContainer; }
        set { components = value; }
    }
    #endregion public properties
    #region internal properties

    #endregion internal properties
    #region finite-state automation
    enum LandingBaseState
    {
        Idle, Building, ArrivalDropship, OpenDropship, Spawn, CloseDropship, LeaveDropship,
        Destroyed
    }

    private LandingBaseState myState;

    /// <summary>
    /// Does the entry work for each state. Order matters: for Idle, RefreshActions runs before
    /// myState is assigned, so it still sees the previous state; for Destroyed, the state is
    /// assigned first, so the actions are removed.
    /// </summary>
    void SetState(LandingBaseState newState)
    {
        switch ((LandingBaseState)newState)
        {
            case LandingBaseState.Idle:
                ShowHealthIndicator(false);
                ShowProgressBar(false);
                LandingBaseComponents.landingbase_animation.Play("Idle");
                RefreshActions();
                HideDropship();
                myState = newState;
                break;
            case LandingBaseState.Building:
                ShowHealthIndicator(false);
                ShowProgressBar(true);
                if (LandingBaseComponents.landingbase_animation["Build"])
                {
                    LandingBaseComponents.landingbase_animation.Play("Build");
                }
                // Building restarts from one health point and zero progress; InternalUpdate raises
                // both to their final values once buildTimer reaches BuildTime.
                buildTimer = 0;
                Health = 1;
                ProgressChangedObserver.RaiseEvent(0);
                myState = newState;
                break;
            case LandingBaseState.ArrivalDropship:
                ShowDropship();
                // Arrival runs from ArrivalDestination behind the landing point to the landing
                // point. For example, with source z 10 and distance 50 it runs from z -40 to z 10.
                // The position is applied at once, so the first drawn frame is at the start.
                FromDropshipPosition = new Vector3(SourcePosition.x,SourcePosition.y,SourcePosition.z-ArrivalDestination);
                ToDropshipPosition = SourcePosition;
                myTimer = 0;
                mySmoothTimer = 0;
                ApplyArrivalPosition();
                LandingBaseComponents.dropship_animation.Play("Fly");
                
                // The fly clip loops for the whole flight; the flight ends on the timer, not on
                // the clip.
                LandingBaseComponents.dropship_animation["Fly"].wrapMode = WrapMode.Loop;
                myState = newState;
                arrivalInit = false;
                break;
            case LandingBaseState.OpenDropship:
                LandingBaseComponents.landingbase_animation.Play("Activation");
                LandingBaseComponents.dropship_animation.Play("Drop");
                LandingBaseComponents.dropship_animation["Drop"].wrapMode = WrapMode.Once;
                // Restarting the delay ties the wait in OpenDropship to the Drop clip that has
                // just started.
                dropAnimationDelay.Reset();
                myState = newState;
                break;
            case LandingBaseState.Spawn:
                // CheckSpawn runs before myState is set and loads the first unit onto the mover;
                // with no units it loads nothing, and Spawn closes the dropship once the AddUnit
                // delay's Check passes.
                CheckSpawn();
                myState = newState;
                break;
            case LandingBaseState.CloseDropship:
                LandingBaseComponents.landingbase_animation.Play("Deactivation");
                LandingBaseComponents.dropship_animation.Play("Leave");
                LandingBaseComponents.dropship_animation["Leave"].wrapMode = WrapMode.Once;
                leaveUnitAnimationDelay.Reset();
                myState = newState;
                break;
            case LandingBaseState.LeaveDropship:
                FromDropshipPosition = SourcePosition;
                // Departure mirrors arrival, running from the landing point to ArrivalDestination
                // past it on z.
                ToDropshipPosition = new Vector3(SourcePosition.x, SourcePosition.y, SourcePosition.z + ArrivalDestination);
                myTimer = 0;
                mySmoothTimer = 0;
                myState = newState;
                LandingBaseComponents.dropship_animation.Play("Fly");
                LandingBaseComponents.dropship_animation["Fly"].wrapMode = WrapMode.Loop;
                break;
            case LandingBaseState.Destroyed:
                myState = newState;
                RefreshActions();
                ShowHealthIndicator(false);
                ShowProgressBar(false);
                SelectUnit(false);
                break;
        }
    }
    #endregion finite-state automation
    #region events handlers
    /// <summary>
    /// Lerps the dropship between the flight's endpoints by mySmoothTimer / ArrivalTime, capped at
    /// 1 so late frames hold the end point; for example, 1.5 s into a 3 s flight puts it halfway.
    /// </summary>
    protected void ApplyArrivalPosition()
    {
        float factor = mySmoothTimer / ArrivalTime;
        if (factor>1f)
        {
            factor = 1f;
        }
        LandingBaseComponents.dropshipTf.localPosition = Vector3.Lerp(FromDropshipPosition, ToDropshipPosition, factor);
    }
    protected override void CommonInit()
    {
        base.CommonInit();
        // Each entry ties an action ID to the command sender for the same unit type.
        AvailableUnits = new LBUnitDesc[]
        {
            new LBUnitDesc("create_buggy",CreateBuggy,UnitType.Buggy),
            new LBUnitDesc("create_buggy_ad",CreateAirBuggy,UnitType.BuggyAa),
            new LBUnitDesc("create_tank",CreateTank,UnitType.HeavyTank),
            new LBUnitDesc("create_artillery",CreateArtillery,UnitType.Artillery),
            new LBUnitDesc("create_support_unit",CreateSupport,UnitType.SupportPlatform),
             new LBUnitDesc("create_missile_launcher",CreateMissileLauncher,UnitType.MissileLauncher)
       };
        OrderedUnits = new List<UnitType>();
        // Created before the lines below, which all read LandingBaseComponents.
        BuildingComponents = new LandingBaseComponentContainer(this);

        BornedUnits = new List<Unit>();
        orderLocker = false;

        HideDropship();
        SourcePosition = LandingBaseComponents.dropshipTf.localPosition;
        // The three delays take their lengths from clips, so the Drop, AddUnit and Leave clips
        // must be present on their animations.
        dropAnimationDelay = new FixedDelayProcessor(LandingBaseComponents.dropship_animation["Drop"].length);
        addUnitAnimationDelay = new FixedDelayProcessor(LandingBaseComponents.landingbase_animation["AddUnit"].length);
        leaveUnitAnimationDelay = new FixedDelayProcessor(LandingBaseComponents.dropship_animation["Leave"].length);
        DoSelectUnit(false);

        SetState(LandingBaseState.Idle); 
        
        RefreshActions();
    }
    
    /// <summary>
    /// Clears every unit action. Then, only when the base is neither building nor destroyed and has
    /// an owner, it adds one action for each unit type whose reserve count is above zero.
    /// </summary>
    protected override void RefreshActions()
    {
        ResetActions();
        if (myState != LandingBaseState.Building && myState!=LandingBaseState.Destroyed)
        {
            Player myPlayer = GetOwner();
            
            if (myPlayer!=null)
            {
                foreach (LBUnitDesc unitDesc in AvailableUnits)
                {
                    if (myPlayer.GetReserveCount(unitDesc.unitType) > 0)
                    {
                        ExternalActions.AddAction(unitDesc.StringID, "building ability", unitDesc.callBack, false);
                    }
                }
            }
        }
        base.RefreshActions();
    }

    /// <summary>
    /// Removes all six unit actions by ID; nothing is removed when there is no owner.
    /// </summary>
    private void ResetActions()
    {
        Player myPlayer = GetOwner();
        if (myPlayer != null)
        {
            foreach (LBUnitDesc unitDesc in AvailableUnits)
            {
                ExternalActions.RemoveAction(unitDesc.StringID);
            }
        }
    }

    /// <summary>
    /// Queues an order only when no batch is waiting for BornUnit and IsCanOrder agrees.
    /// </summary>
    private void CanCreateUnit(UnitType unitType)
    {
        if (orderLocker)
        {
            return;
        }
        if (IsCanOrder(unitType))
        {
            AddOrder(unitType);
        }
    }

    /// <summary>
    /// Orders are accepted only while Idle and while the owner still has that type in reserve.
    /// </summary>
    private bool IsCanOrder(UnitType unitType)
    {
        bool result = false;
        if (myState == LandingBaseState.Idle)
        {
            Player myPlayer = GetOwner();
            if (myPlayer.GetReserveCount(unitType) > 0)
            {
                result = true;
            }
        }
        return result;
    }

    private void AddOrder(UnitType unitType)
    {
        OrderedUnits.Add(unitType);
    }

    /// <summary>
    /// Receives the units made for a batch and starts the dropship arrival. The list is copied, so
    /// Spawn does not consume the caller's list. Each unit is parked at the root transform with its
    /// rotation, and ordering is unlocked.
    /// </summary>
    public override void BornUnit(List<Unit> units)
    {
        base.BornUnit(units);
        SetState(LandingBaseState.ArrivalDropship);
        BornedUnits = new List<Unit>(units);
        foreach (Unit unit in BornedUnits)
        {
            unit.transform.eulerAngles = LandingBaseComponents.rootTf.eulerAngles;
            unit.transform.position = LandingBaseComponents.rootTf.position;
            unit.PrepareToDelive();
        }
        orderLocker = false;
    }
    
    /// <summary>
    /// Takes the next unit from the front of BornedUnits and calls DoDeliver on it; it returns null
    /// once the list is empty, which ends the Spawn state.
    /// </summary>
    private Unit GenerateUnit()
    {
        Unit result = null;
        if (BornedUnits.Count > 0)
        {
            result = BornedUnits[0];
            BornedUnits.RemoveAt(0);
            result.DoDeliver();
        }
        return result;
    }

    /// <summary>
    /// Loads the next unit onto unit_moverTf with zeroed local position and rotation, so the
    /// AddUnit animation carries it, and remembers its old parent for release.
    /// </summary>
    void CheckSpawn()
    {
        TargetForDeliver = GenerateUnit();
        if (TargetForDeliver != null)
        {
            LandingBaseComponents.landingbase_animation.Play("AddUnit");
            addUnitAnimationDelay.Reset();
            
            OldParentForTarget = TargetForDeliver.transform.parent;
            TargetForDeliver.transform.parent = LandingBaseComponents.unit_moverTf;
            TargetForDeliver.transform.localEulerAngles = Vector3.zero;
            TargetForDeliver.transform.localPosition = Vector3.zero;
        }
        
    }
    
    #endregion events handlers
    #region commands constructors
    /// <summary>
    /// Each unit button sends a lockstep battle command carrying the current move number, the owner
    /// ID, this base's ID and the unit type.
    /// </summary>
    private void CreateBuggy()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
            new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Buggy)
            );
    }
    private void CreateAirBuggy()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
            new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.BuggyAa)
            );
    }
    private void CreateTank()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
            new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.HeavyTank)
            );
    }
    private void CreateArtillery()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
            new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Artillery)
            );
    }
    private void CreateSupport()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
                        new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.SupportPlatform)
                        );
    }
    private void CreateMissileLauncher()
    {
        BattleControllers.GetLockStepController().SendBattleCommand(
                        new LandingBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.MissileLauncher)
                        );
    }
    #endregion commands constructors

    /// <summary>
    /// Advances the state machine by one fixed step; each case moves on only when its timer or
    /// delay finishes.
    /// </summary>
    private void InternalUpdate(float deltaTime)
    {
        switch (myState)
        {
            case LandingBaseState.Idle:
                // All queued types go out in one DeliverUnits call, and orderLocker stays set
                // until BornUnit; without an owner the queue is kept.
                if (OrderedUnits.Count > 0)
                {
                    Player myPlayer = GetOwner();
                    if (myPlayer != null)
                    {
                        orderLocker = true;
                        myPlayer.DeliverUnits(GetId(), OrderedUnits);
                        OrderedUnits.Clear();
                    }
                }
                break;
            
            case LandingBaseState.Building:
                buildTimer += deltaTime;
                ProgressChangedObserver.RaiseEvent(RelativeBuildProgress);
                if (buildTimer >= BuildTime)
                {
                    Health = maxHealth;
                    ShowProgressBar(false);
                    SetState(LandingBaseState.Idle);
                    // Called again after SetState(Idle), because the call inside SetState still
                    // saw Building and added no actions.
                    RefreshActions();
                }
                break;

            case LandingBaseState.ArrivalDropship:
                if (!arrivalInit)
                {
                    arrivalInit = true;
                    ResetActions();
                }
                myTimer += deltaTime;
                // Clamping lets the exact comparison below detect the end of the flight; for
                // example, 2.98 + 0.04 against a 3 s flight becomes exactly 3.
                if (myTimer>ArrivalTime)
                {
                    myTimer = ArrivalTime;
                }
                ApplyArrivalPosition();
                if (myTimer == ArrivalTime)
                {
                    SetState(LandingBaseState.OpenDropship);
                }
                break;

            case LandingBaseState.OpenDropship:
                dropAnimationDelay.FixedUpdate();
                if (dropAnimationDelay.Check())
                {
                    SetState(LandingBaseState.Spawn);
                }
                break;

            case LandingBaseState.Spawn:
                addUnitAnimationDelay.FixedUpdate();
                
                if (addUnitAnimationDelay.Check())
                {
                    if (TargetForDeliver!=null)
                    {
                        // Samples AddUnit at its last frame so the mover sits in its end pose
                        // before the unit is detached and takes its world position from there.
                        LandingBaseComponents.landingbase_animation["AddUnit"].normalizedTime = 1f;
                        LandingBaseComponents.landingbase_animation["AddUnit"].enabled = true;
                        LandingBaseComponents.landingbase_animation.Sample();
                        LandingBaseComponents.landingbase_animation["AddUnit"].enabled = false;

                        // Restores the unit's old parent, syncs its object position to its world
                        // position and marks it delivered.
                        TargetForDeliver.transform.parent = OldParentForTarget;
                        TargetForDeliver.SetObjectPosition(TargetForDeliver.transform.position);
                        TargetForDeliver.Delivered();
                    }
                    // Loads the next unit; when none is left, the dropship closes.
                    CheckSpawn();
                    if (TargetForDeliver == null)
                    {
                        SetState(LandingBaseState.CloseDropship);
                    }
                }
                break;
            case LandingBaseState.CloseDropship:
                leaveUnitAnimationDelay.FixedUpdate();
                if (leaveUnitAnimationDelay.Check())
                {
                    SetState(LandingBaseState.LeaveDropship);
                }
                break;
            case LandingBaseState.LeaveDropship:
                myTimer += deltaTime;
                if (myTimer > ArrivalTime)
                {
                    myTimer = ArrivalTime;
                }
                ApplyArrivalPosition();
                if (myTimer == ArrivalTime)
                {
                    // Entering Idle hides the dropship and rebuilds the unit actions.
                    SetState(LandingBaseState.Idle);
                }
                break;
            case LandingBaseState.Destroyed:
                break;
        }
    }

    /// <summary>
    /// Frame-rate smoothing only: during flights the drawn dropship position follows mySmoothTimer,
    /// while state changes stay on the fixed-step myTimer.
    /// </summary>
    public override void MyUpdate()
    {
        base.MyUpdate();
        switch (myState)
        {
            case LandingBaseState.ArrivalDropship:
            case LandingBaseState.LeaveDropship:
                mySmoothTimer += Time.deltaTime;
                ApplyArrivalPosition();
                break;
        }
    }

    /// <summary>
    /// Drives the state machine with fixed time.
    /// </summary>
    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        InternalUpdate(Time.fixedDeltaTime);
    }

    protected void HideDropship()
    {
        if (LandingBaseComponents.dropship)
        {
            GameObjectUtils.SetVisibleRecursively(LandingBaseComponents.dropship, false);
        }
    }

    protected void ShowDropship()
    {
        if (LandingBaseComponents.dropship)
        {
            GameObjectUtils.SetVisibleRecursively(LandingBaseComponents.dropship, true);
        }
    }

    public override void DoSelectUnit(bool selected)
    {
        base.DoSelectUnit(selected);
        RefreshActions();
    }

    public override void PrepareFitting()
    {
        base.PrepareFitting();
        LandingBaseComponents.landingbase_animation.Play("Idle");
        HideDropship();
    }

    public override void StartBuilding()
    {
        base.StartBuilding();
        SetState(LandingBaseState.Building);
    }

    /// <summary>
    /// A destroyed base always deselects; force_select is not passed on, and false is sent instead.
    /// </summary>
    public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
    {
        if (myState!= LandingBaseState.Destroyed)
        {
            base.SelectUnit(selected, initiator, false);
        }
        else
        {
            base.SelectUnit(false, initiator, false);
        }
    }

    /// <summary>
    /// Enters Destroyed before the base handling, which removes actions, hides the indicators and
    /// deselects.
    /// </summary>
    protected override void PrepareToDie()
    {
        SetState(LandingBaseState.Destroyed);
        base.PrepareToDie();
        ShowDestroyAnimation();
    }

    /// <summary>
    /// Starts a map-placed base ready for use: fitting collider off, full health, Idle.
    /// </summary>
    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();
        if (LandingBaseComponents.FittingCollider != null)
        {
            LandingBaseComponents.FittingCollider.enabled = false;
        }
        Health = maxHealth;
        SetState(LandingBaseState.Idle);
    }

    public override bool IsBuildMode()
    {
        return LandingBaseState.Building == myState;
    }
}
