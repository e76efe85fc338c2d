/*
 * Runs an air base building that turns units from its owner's reserve into live units dropped onto
 * a spawn point. CommonInit builds a table of four unit descriptors. Their callbacks only send an
 * AirBaseGetUnitCommand through the lock-step controller. The ordering path is AddOrder, which
 * queues a unit type and enters ArrivalTransporter; there GenerateUnit takes the unit from reserve
 * and each fixed step lowers it toward the spawn point. A private state machine also covers
 * construction, where health and a progress bar follow build time, and destruction, where actions
 * and selection are cleared. RefreshActions keeps the offered actions in step with the state and
 * the reserve counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirBaseObject : BuildingObject {

    /// <summary>
    /// Seconds the drop lasts; the arrival timer is clamped to this value so the end check can
    /// compare for equality.
    /// </summary>
    public float TimeSpawn	=	5.0F;
	/// <summary>
	/// Height above the spawn point at which a dropped unit starts; it shrinks to zero as the drop
	/// ends.
	/// </summary>
	public float DropDistance	=	100.0F;

    /// <summary>
    /// Binds one action identifier to the callback it triggers and to the unit type whose reserve
    /// count decides whether the action is offered.
    /// </summary>
    public class LBAirUnitDesc
	{
		public LBAirUnitDesc(string _StringID, WeakDelegate._Delegate _callback, UnitType _UnitType)
		{
			StringID = _StringID;
			callBack = _callback;
			unitType = _UnitType;
		}

		public string StringID;
		public WeakDelegate._Delegate callBack;
		public UnitType unitType;
	}

    /// <summary>
    /// Typed view of the base components; the getter uses an as-cast, so it yields null if
    /// components holds another container type.
    /// </summary>
    protected AirBaseComponentContainer AirBaseComponents
	{
		get {return components as AirBaseComponentContainer;}
		set {components=value;}
	}

	/// <summary>
	/// Unit currently being dropped; null when no order is active or the owner's reserve for the
	/// ordered type was empty.
	/// </summary>
	private Unit TargetUnit;
	private float Timer;
	/// <summary>
	/// First-in, first-out queue of ordered unit types; GenerateUnit consumes from the front.
	/// </summary>
	private List<UnitType> OrderedUnits;
	private LBAirUnitDesc[] AvailableUnits;

	private enum AirBaseState
	{
		Idle,
		Building,
        ArrivalTransporter,
        Spawn,
        LeaveTransporter,
        Destroyed
	}

	private AirBaseState myState;

    protected override void CommonInit()
	{
		 base.CommonInit ();
		 
		 // Each callback only sends a lock-step command, so pressing an action does not create the
		 // unit locally.
		 AvailableUnits = new LBAirUnitDesc[]
		 { 
		 	new LBAirUnitDesc("create_assaul_helicopter", new WeakDelegate._Delegate(CreateAssaultHelicopter), UnitType.Helicopter),
		 	new LBAirUnitDesc("create_bomber", new WeakDelegate._Delegate(CreateBomber), UnitType.Bomber),
		 	new LBAirUnitDesc("create_fighter", new WeakDelegate._Delegate(CreateFighter), UnitType.Destroyer),
		 	new LBAirUnitDesc("create_scout", new WeakDelegate._Delegate(CreateScout), UnitType.Scout)
		 
		 };
		 
		 OrderedUnits = new List<UnitType>();

         AirBaseComponents = new AirBaseComponentContainer(this);

         // DoSelectUnit also calls RefreshActions, so the action list is rebuilt before the state
         // is set.
         DoSelectUnit(false);
         SetState(AirBaseState.Idle);

		 RefreshActions();
	}

	/// <summary>
	/// Pops the oldest order and, if the owner still holds that type in reserve, creates the unit
	/// at the origin; RecalculateTargetUnitPosition moves it right after. Returns true whenever an
	/// order was popped, even when the reserve was empty and TargetUnit stays null; returns false
	/// on an empty queue.
	/// </summary>
	private bool GenerateUnit()
	{
		TargetUnit = null;
        bool is_order = false;
		if (OrderedUnits.Count > 0)
		{
            is_order = true;
			UnitType TargetUnitType = OrderedUnits[0];
			OrderedUnits.RemoveAt(0);	
			Player owner = GetOwner();
			if (owner.GetReserveCount(TargetUnitType) > 0)
			{
				TargetUnit = owner.CreateFromReserve(Vector3.zero, TargetUnitType);
			}
		}
        return is_order;
	}

	/// <summary>
	/// Runs the entry work for a state and stores it; myState is written only here.
	/// </summary>
	private void SetState(AirBaseState newState)
	{
		switch(newState)
		{
			case AirBaseState.Idle:
				{
					RefreshActions();
					myState = newState;
                    ShowHealthIndicator(false);
                    ShowProgressBar(false);	
					break;	
				}
				
			case AirBaseState.Building:
				{
					// Construction starts at 1 hit point and a progress value of zero;
					// InternalUpdate raises progress until BuildTime is exceeded.
					buildTimer = 0.0F;
					Health = 1.0F;

					ShowHealthIndicator(false);
                    ShowProgressBar(true);
                    ProgressChangedObserver.RaiseEvent(0.0F);

					myState = newState;
					RefreshActions();
					break;
				}

            case AirBaseState.ArrivalTransporter:
				{
                    // The return value is ignored, so the drop runs for the full TimeSpawn even
                    // when no unit was created.
                    GenerateUnit();
					Timer = 0.0F;
					// Places the new unit at the top of the drop, DropDistance above the spawn
					// point, before the first update.
					RecalculateTargetUnitPosition();
					myState = newState;	
					break;
				}
				
			case AirBaseState.Spawn:
				{
					myState = newState;
					break;
				}
				
			case AirBaseState.LeaveTransporter:
				{
					myState = newState;
					break;
				}

            case AirBaseState.Destroyed:
                {
                    myState = newState;
                    // Actions are cleared and then rebuilt; with Destroyed already set,
                    // RefreshActions adds none back.
                    ResetActions();
					RefreshActions();
                    SelectUnit(false);
                    break;
                }
		}
	}

	/// <summary>
	/// Eases the unit down with offset = DropDistance * (1 - sin(p*pi/2)), where p =
	/// Timer/TimeSpawn. With the defaults 100 and 5 s: at 0 s the offset is 100, at 2.5 s p=0.5
	/// gives 100*(1-0.707)=29.3, and at 5 s it is 0, so the descent slows near the ground.
	/// </summary>
	private void RecalculateTargetUnitPosition()
	{
		float Proportion = Timer / TimeSpawn;
		float DropOfshet = DropDistance * (1.0F - Mathf.Sin(Proportion * Mathf.PI / 2.0F));
		if(TargetUnit != null)
		{
			Vector3 TargetPos = new Vector3(AirBaseComponents.spawn_pointTf.position.x,  AirBaseComponents.spawn_pointTf.position.y + DropOfshet, AirBaseComponents.spawn_pointTf.position.z);
			TargetUnit.SetObjectPosition(TargetPos);
		}
	}

	private void InternalUpdate(float deltaTime)
	{
		switch(myState)
		{
			case AirBaseState.Idle:
				{
					break;	
				}

			case AirBaseState.Building:
				{
					// Progress is reported as buildTimer/BuildTime; for example, 2 s into a 4 s
					// build sends 0.5.
					buildTimer += deltaTime;
					ProgressChangedObserver.RaiseEvent(buildTimer / BuildTime);

					if(buildTimer > BuildTime)
					{
						Health = maxHealth;
                        ShowProgressBar(false);

                        // Idle entry hides the progress bar and health indicator; the
                        // RefreshActions call after it rebuilds the actions with myState already
                        // Idle.
                        SetState(AirBaseState.Idle);
						RefreshActions();
					}
					break;
				}
				
            case AirBaseState.ArrivalTransporter:
				{
					Timer += deltaTime;
					// Clamping makes the equality test below exact, so Spawn is entered on the
					// first step that reaches TimeSpawn.
					if (Timer > TimeSpawn)
					{
						Timer = TimeSpawn;
					}
					
					RecalculateTargetUnitPosition();
					
					if (Timer == TimeSpawn)
					{
						SetState(AirBaseState.Spawn);
					}
					
					break;
				}
				
			case AirBaseState.Spawn:
				{
					// Spawn lasts exactly one fixed step before returning to Idle, which lets the
					// base take orders again.
					SetState(AirBaseState.Idle);
					break;
				}
				
			case AirBaseState.LeaveTransporter:
				{
					break;
				}

            case AirBaseState.Destroyed:
                {
                    break;
                }
		}
	}

    /// <summary>
    /// Drives the state machine from the fixed-step loop, so timers advance by Time.fixedDeltaTime.
    /// </summary>
    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        InternalUpdate(Time.fixedDeltaTime);
    }

	/// <summary>
	/// Queues an order only when IsCanOrder allows it; otherwise the request is dropped without
	/// notice.
	/// </summary>
	private void CanCreateUnit(UnitType unitType)
	{
		if (IsCanOrder(unitType))
		{
			AddOrder(unitType);	
		}
	}

	/// <summary>
	/// Orders are accepted only in Idle and only for a type the owner has in reserve, so one drop
	/// runs at a time.
	/// </summary>
	private bool IsCanOrder(UnitType unitType)
	{
		bool Result = false;
		if (myState == AirBaseState.Idle)
		{
			Player owner = GetOwner();
			if (owner.GetReserveCount(unitType) > 0)
			{
				Result = true;		
			}			
		}
		return Result;
	}

	/// <summary>
	/// Entering ArrivalTransporter immediately consumes the order just added, through GenerateUnit.
	/// </summary>
	private void AddOrder(UnitType unitType)
	{
		OrderedUnits.Add(unitType);
        SetState(AirBaseState.ArrivalTransporter);
	}
	
	/// <summary>
	/// Sends the request with the current lock-step move number, the owner id and this base's id;
	/// the other three creators differ only in unit type.
	/// </summary>
	private void CreateAssaultHelicopter()
	{
		BattleControllers.GetLockStepController().SendBattleCommand(new AirBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Helicopter));
	}

	private void CreateBomber()
	{
		BattleControllers.GetLockStepController().SendBattleCommand(new AirBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Bomber));
	}

	private void CreateFighter()
	{
		BattleControllers.GetLockStepController().SendBattleCommand(new AirBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Destroyer));
	}

	private void CreateScout()
	{
        BattleControllers.GetLockStepController().SendBattleCommand(new AirBaseGetUnitCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), UnitType.Scout));	}

	/// <summary>
	/// Removes all four descriptor actions; does nothing when the base has no owner.
	/// </summary>
	private void ResetActions()
	{
		Player owner;
		owner = GetOwner();
		
		if (owner != null)
		{
			foreach(LBAirUnitDesc desc in AvailableUnits)
			{
				ExternalActions.RemoveAction(desc.StringID);
			}			
		}
    }

    /// <summary>
    /// Rebuilds actions from scratch. It clears them, then offers each descriptor whose unit type
    /// the owner has in reserve, unless the base is under construction or destroyed. For example, a
    /// reserve of 2 bombers and 0 scouts yields the bomber action but not the scout action.
    /// </summary>
    protected override void RefreshActions()
	{
		ResetActions();
		
        if (myState != AirBaseState.Building && myState != AirBaseState.Destroyed)
		{
			Player owner;
			owner = GetOwner();
			
			if (owner != null)
			{
				foreach(LBAirUnitDesc desc in AvailableUnits)
				{
					if (owner.GetReserveCount(desc.unitType) > 0)
					{
						ExternalActions.AddAction(desc.StringID, "building ability", desc.callBack);
					}
				}
			}
        }

        base.RefreshActions();
    }

    public override void PrepareFitting()
    {
	 	base.PrepareFitting ();
    }

    public override void DoSelectUnit(bool selected)
    {
        base.DoSelectUnit(selected);
        RefreshActions();
    }

    /// <summary>
    /// The base class runs first; Building entry then resets the build timer and health.
    /// </summary>
    public override void StartBuilding()
    {
        base.StartBuilding();
        SetState(AirBaseState.Building);
    }

    /// <summary>
    /// A destroyed base is always passed on as deselected, and force_select is always passed on as
    /// false.
    /// </summary>
    public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
    {
        if(myState != AirBaseState.Destroyed)
            base.SelectUnit(selected, initiator, false);
        else
            base.SelectUnit(false, initiator, false);
    }

    /// <summary>
    /// Destroyed is set before base.PrepareToDie, so the actions are withdrawn first.
    /// </summary>
    protected override void PrepareToDie()
    {
        SetState(AirBaseState.Destroyed);
        base.PrepareToDie();
        ShowDestroyAnimation();
    }

    /// <summary>
    /// Bases placed at map start skip construction: the fitting collider is switched off and the
    /// base starts at full health in Idle.
    /// </summary>
    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();

        if (AirBaseComponents.FittingCollider != null)
        {
            AirBaseComponents.FittingCollider.enabled = false;
        }

	 	Health = maxHealth;
	 	SetState(AirBaseState.Idle);
    }

    /// <summary>
    /// True only while the base is under construction.
    /// </summary>
    public override bool IsBuildMode()
    {
        return AirBaseState.Building == myState;
    }
}
