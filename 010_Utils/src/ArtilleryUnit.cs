/*
 * Switches an artillery unit between a mobile mode and a deployed firing mode using a private
 * state machine that advances on each fixed tick. MyFixedUpdate first ticks the two animation
 * timers. ProcessTransform then finishes any transform whose animation time has run out, and
 * ProcessAutoStateSwitching deploys the unit when it arrives, or packs it up and moves it on when
 * a destination is waiting. While deployed, the unit runs a passive behavior and an obstacle
 * mover, and it remembers the previous behavior type so it can restore it when packing. Move
 * orders and fire requests that arrive mid-transform are deferred through pointToMove and the
 * TransformingToAndStartFire state.
 */
using UnityEngine;
using System;

public class ArtilleryUnit : Unit
{	
	private enum ArtilleryInternalState
	{
		Move,
		ReadyToMove,

		TransformingTo,
		TransformingToAndStartFire,
		Transformed,
		TransformingFrom,
	};

	/// <summary>
	/// Destination held back while the state is not Move; null means no pending move. DoMoveUnit
	/// sets it and ProcessAutoStateSwitching uses it once the state reaches ReadyToMove.
	/// </summary>
	private Vector3? pointToMove;
	/// <summary>
	/// Last destination given to DoMoveUnit; ProcessTargetLoss reissues it so the ordered move
	/// resumes after a target is gone.
	/// </summary>
	private Vector3 storedPosition;
	
	private ArtilleryInternalState aiState;
	/// <summary>
	/// Behavior type that was active before deploying. ProcessTransform restores it only if it is
	/// attack, hold or defend, and SetBehaviorType overwrites it while the unit is deployed.
	/// </summary>
	private Type moveUnitBehavior;

	public float leftProjectileLaunchDelay;
	public float rightProjectileLaunchDelay;
	public ScatteringFieldWithObjectsCollection shooterScattering;
	public HCString[] projectilePrefabNames;
	public AudioClip activation;
	public AudioClip deactivation;

	/// <summary>
	/// True from PrepareToDelive until Delivered. It stops the unit from deploying on arrival and
	/// keeps the current mover when packing finishes.
	/// </summary>
	private bool isDeliverModeNow;

	private FixedDelayProcessor activationAnimationDelay;
	private FixedDelayProcessor deactivationAnimationDelay;
	
	/// <summary>
	/// Movement task at the head of the queue when a target was acquired; while it is non-null,
	/// losing the target reissues the stored move.
	/// </summary>
	private AITaskBase oldTask;

	public ArtilleryUnit()
	{
	}
	
	protected new ArtilleryWeaponController GetWeaponController(int controllerIndex = 0) {
		return base.GetWeaponController(controllerIndex) as ArtilleryWeaponController;
	}
	
	protected override void CommonInit()
	{
		base.CommonInit();
		
		// Runs after base init, so the default controller is dropped and exactly one artillery
		// controller, at index 0, is used.
		ReplaceWeaponControllers<ArtilleryWeaponController>(1);

		GetWeaponController().SetParams(new WeaponConfigurator(unitConfigurator), AC);
		GetWeaponController().ProjectilePrefabNames = HCString.ConvertCollection(projectilePrefabNames);

		aiState = ArtilleryInternalState.Move;
		// Starts disabled because the unit starts mobile; StartTransform enables it when
		// deploying.
		GetWeaponController().Enable(false, false);

		GetWeaponController().ShootVisualsStartedObserver.Subscribe(GetAnimationController().OnShootVisualsStarted);
		GetWeaponController().LeftProjectileLaunchDelay = leftProjectileLaunchDelay;
		GetWeaponController().RightProjectileLaunchDelay = rightProjectileLaunchDelay;
		GetWeaponController().ShooterScattering = shooterScattering;
		
		// Each timer lasts exactly as long as its clip, so ProcessTransform treats a transform as
		// done once its clip has played.
		activationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation["Activation"].length);
		deactivationAnimationDelay = new FixedDelayProcessor(DgoComponents.animation["Deactivation"].length);
	}

	protected override void CommonDeinit()
	{
		base.CommonDeinit();
		GetWeaponController().ShootVisualsStartedObserver.UnSubscribe(GetAnimationController().OnShootVisualsStarted);
	}
	
	/// <summary>
	/// The two ifs are not else-if, but the first sets TransformingTo, so both never run in one
	/// call. From Move the unit deploys, from Transformed it packs up, and any other state is left
	/// alone.
	/// </summary>
	private void StartTransform()
	{
		if (aiState == ArtilleryInternalState.Move)
		{
			PurgeMovementTasks();

			// Recorded before the behavior is replaced so that packing can restore it.
			moveUnitBehavior = objectBehavior.GetType();
			ReplaceObjectBehavior<UnitBehaviorPassive>();

			ReplaceMover<NavMeshObstacleMover>();
			
			activationAnimationDelay.Reset();
			DgoComponents.animation.Play("Activation");
			if (AC != null) AC.TriggerEvent(AudioEvent.EventActivation);
			
			aiState = ArtilleryInternalState.TransformingTo;

            GetAnimationController().Enable(false);
            GetWeaponController().Enable(true);
		}
		
		if (aiState == ArtilleryInternalState.Transformed)
		{
			PurgeMovementTasks();

			deactivationAnimationDelay.Reset();
			DgoComponents.animation.Play("Deactivation");
			if (AC != null) AC.TriggerEvent(AudioEvent.EventDeactivation);
			
			aiState = ArtilleryInternalState.TransformingFrom;
			
			GetWeaponController().Enable(false);
		}
	}
	
	private void ProcessTransform()
	{
		if (aiState == ArtilleryInternalState.TransformingTo || aiState == ArtilleryInternalState.TransformingToAndStartFire)
		{
			// Completion needs both the elapsed timer and an enabled controller; if either is
			// false, the unit stays in the transforming state on this tick.
			if (activationAnimationDelay.Check() && GetWeaponController().Enabled)
			{
				bool startFire = (aiState == ArtilleryInternalState.TransformingToAndStartFire);
				
				aiState = ArtilleryInternalState.Transformed;
				
				// A fire request queued while deploying reaches the owner only now, and only if
				// the unit is still alive.
				if (startFire && IsAlive()) {
					GetOwner().StartFireWithUnit(this, GetWeaponController());
				}
			}
		}
		
		if (aiState == ArtilleryInternalState.TransformingFrom && deactivationAnimationDelay.Check() &&
		    !GetWeaponController().Enabled)
		{
			// Behaviors other than these three are not restored, so the passive behavior stays in
			// place.
			if (moveUnitBehavior == typeof(UnitBehaviorAttack)) {
				ReplaceObjectBehavior<UnitBehaviorAttack>();
			}
			else if (moveUnitBehavior == typeof(UnitBehaviorHold)) {
				ReplaceObjectBehavior<UnitBehaviorHold>();
			}
			else if (moveUnitBehavior == typeof(UnitBehaviorDefend)) {
				ReplaceObjectBehavior<UnitBehaviorDefend>();
			}
			moveUnitBehavior = null;
			
			if (!isDeliverModeNow) {
				ReplaceMover<PathFindingMover>();
			}
			
			// ReadyToMove rather than Move: the unit moves again only when a pending point exists,
			// otherwise it stays here.
			aiState = ArtilleryInternalState.ReadyToMove;

			GetAnimationController().Enable(true);
		}
	}
	
	/// <summary>
	/// Example: a move order while Transformed stores the point; the next tick starts
	/// TransformingFrom; after the deactivation delay the state becomes ReadyToMove; the tick after
	/// that sets Move and issues the move.
	/// </summary>
	private void ProcessAutoStateSwitching()
	{
		if (pointToMove == null)
		{
			switch(aiState)
			{
			case ArtilleryInternalState.Move:
				if (GetMover().IsDestinationReached() && !isDeliverModeNow) {
					StartTransform();
				}
				break;
			}
		}
		else
		{
			switch (aiState)
			{
			case ArtilleryInternalState.Transformed:
				StartTransform();
				break;
				
			case ArtilleryInternalState.ReadyToMove:
				aiState = ArtilleryInternalState.Move;

				if (IsAlive()) {
					// The state is already Move, so DoMoveUnit pushes the task and clears
					// pointToMove.
					DoMoveUnit(pointToMove.Value);
				}
				
				break;
			}
		}
	}
	
	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();
		
		activationAnimationDelay.FixedUpdate();
		deactivationAnimationDelay.FixedUpdate();
		
		ProcessTransform();
		ProcessAutoStateSwitching();
		
		// Handles target loss that OnTargetLost did not resolve: controller 0 has neither a locked
		// nor an unlocked target.
		if (!HasTarget() && !HasTarget(0, false) && oldTask != null){
			ProcessTargetLoss();
		}
	}
	
	/// <summary>
	/// Does not call the base method, so capture weapons are not reset here.
	/// </summary>
	public override void DoMoveUnit(Vector3 destPoint) {
		storedPosition = destPoint;
		if (aiState == ArtilleryInternalState.Move)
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

	public override void DoStartFire(WeaponController wc) {
		if (aiState == ArtilleryInternalState.Transformed) {
			base.DoStartFire(wc);
		}
		else if (aiState == ArtilleryInternalState.TransformingTo) {
			aiState = ArtilleryInternalState.TransformingToAndStartFire;
		}
		else {
			// Fire requests made while mobile or packing are only logged, not queued.
			DebugExtension.Log("Artillery unit is already started transformation");
		}
	}
	
	public override string ToString() {
		return GameOptions.GetInstance().artilleryType;
	}
	
	/// <summary>
	/// While the unit is deployed or transforming, the chosen behavior is stored for restoring
	/// later instead of being applied, and observers are still notified. An unrecognised string
	/// leaves the stored type unchanged.
	/// </summary>
	public override void SetBehaviorType(string value)
	{
		if (aiState == ArtilleryInternalState.Move || aiState == ArtilleryInternalState.ReadyToMove) {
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
		// Weapons can be toggled only while the unit is fully deployed.
		if (aiState == ArtilleryInternalState.Transformed) {
			base.EnableWeapons(enable, controllerIndex);
		}
	}
	
	protected override void OnTargetAcquired(WeaponController wc)
	{
		base.OnTargetAcquired(wc);
		
		// May be null if no movement task is queued; in that case ProcessTargetLoss does nothing.
		oldTask = PeekMovementTask();
	}

	protected override void OnTargetLost(WeaponController wc)
	{
		base.OnTargetLost(wc);
	
		// Acts only when the controller has no target at all, including unlocked ones.
		if (!wc.HasTarget(false)){
			ProcessTargetLoss();
		}
	}
	
	protected void ProcessTargetLoss(){
		if (oldTask != null) {
			DoMoveUnit(storedPosition);
			oldTask = null;
		}
	}
	
	public override void PrepareToDelive()
	{
		isDeliverModeNow = true;

        // Forcing Transformed makes StartTransform take its pack-up branch whatever the current
        // state is.
        aiState = ArtilleryInternalState.Transformed;
		StartTransform();
		
		base.PrepareToDelive();
	}
	
	public override void Delivered()
	{
		base.Delivered();
		isDeliverModeNow = false;
	}
	
	protected override void PrepareToDie()
	{
		base.PrepareToDie();

		ArtilleryWeaponController artilleryWeaponController = GetWeaponController();
		// Null when controller 0 is not an ArtilleryWeaponController, because of the as-cast in
		// GetWeaponController.
		if (artilleryWeaponController != null)
		{
			artilleryWeaponController.Reset();
		}
	}
}
