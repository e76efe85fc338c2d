/*
 * Base class for battle units. It owns a tilt controller, an array of weapon controllers and an
 * animation controller; the Replace methods create all of them and bind them to the same component
 * container. The update and fixed-step hooks drive these controllers only while the unit is
 * Active, and the animation controller also runs while Dying. Weapon controller events reach the
 * OnTarget hooks, which raise the unit's observers or ask the owner to start or stop firing. Move
 * and select requests go through the lock-step queue or the owner, and the Do methods apply them.
 * Death finishes when the animation's death event calls FinishDying.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Unit : MoveableGameObject, ITargetSeeker
{
	protected UnitConfigurator unitConfigurator;
	[SerializeField]
	protected string configuratorName = null;
	
	private readonly Observer<ObvoNexGameObject, ParamModificator.HCModDesc> appliedModificatorObserver = new Observer<ObvoNexGameObject, ParamModificator.HCModDesc>();
	/// <summary>
	/// Holds one enabled flag per weapon controller, in controller order, from when DisableFire is
	/// set until it is unset.
	/// </summary>
	private List<bool> weaponModeBackUp; // for disable fire modificator
	
	private TiltController tiltController;
	private WeaponController[] weaponControllers;
	private UnitAnimationController animationController;

	protected bool restrictCommonInit = false; // used in ReplaceModels() method for not changing mover and animation(by initial type)

	private UnitType unitType;
	
	public UnitConfigurator UnitConfigurator {
		get { return unitConfigurator;}
		set { unitConfigurator = value;}
	}

    public string ConfiguratorName
    {
        get { return configuratorName; }
    }

    public Observer<ObvoNexGameObject, int> GetTargetAcquiredObserver() { return targetAcquiredObserver; }
	public Observer<ObvoNexGameObject, int> GetTargetLostObserver() { return targetLostObserver; }
	
	public Observer<ObvoNexGameObject, ParamModificator.HCModDesc> AppliedModificatorObserver { get { return appliedModificatorObserver; } }
	
	/// <summary>
	/// Null if the base components field holds a different container type.
	/// </summary>
	protected DgoComponentsContainer DgoComponents {
		get { return components as DgoComponentsContainer; }
		set { components = value; }
	}
	
	protected TiltController GetTiltController() {
		return tiltController;
	}
	
	public WeaponController GetWeaponController(int controllerIndex = 0) {
		return weaponControllers[controllerIndex];
	}
	
	protected UnitAnimationController GetAnimationController() {
		return animationController;
	}
	
	public override float CurrentDps {
		get {
			// Example: MaxDps 30 with a damage modifier of 1.5 gives 45.
			return MaxDps * GetDamageModificator();
		}
	}
	
	public override float MaxDps {
		get {
			// Sums each controller's Damage and truncates to int: 12.4 + 7.9 = 20.3 becomes 20.
			float dps = 0;
			for (int i = 0; i < weaponControllers.Length; i++) {
				dps += weaponControllers[i].Damage;
			}
			return (int)dps;
		}
	}
	
	public override void PreInit()
	{
		base.PreInit();
		
		// Must happen before CommonInit, because every Replace method passes DgoComponents to the
		// controller it creates.
		DgoComponents = new DgoComponentsContainer(this);
	}
	
	protected override void InitId()
	{
		// Post-increment: the unit takes the counter's current value and the counter then advances
		// by one.
		id = lastCreatedId++;
	}
	
	protected override void CommonInit()
	{
		base.CommonInit();
		IsAffectedByFogOfWar = true;
		
		SetParams(unitConfigurator);
		ChangeModificatorObserver.Subscribe(ChangeUnitModifier);
		
		// On first init the unit creates its action container and indicators; on later inits it
		// only refills health.
		if (!IsInitialized)
		{
			ExternalActions = new ActionContainer();
			
			if (DgoComponents.selectorTf != null) GameObjectUtils.SetVisibleRecursively(DgoComponents.selector, false);
			
			CreateHealthIndicator();
			CreateTargetIndicator();
		}
		else
		{
			Health = MaxHealth;
		}

		// When restrictCommonInit is set, the current controllers, mover and behavior are kept.
		// Otherwise the defaults are installed here, and subclasses such as ArtilleryUnit replace
		// them after calling base.
		if(!restrictCommonInit)
		{
			ReplaceTiltController<TiltController>();
			ReplaceWeaponControllers<WeaponController>(1);
			ReplaceAnimationController<UnitAnimationController>();
			ReplaceMover<PathFindingMover>();
			
			ReplaceObjectBehavior<UnitBehaviorDefend>();
		}

        //Удаляет все GO и компоненты с него, оставляет только высоко детализированный
        Utils.Quality.QualityState value = SingletonMonoBehaviour<Utils.Quality.QualityController>.Instance.GetGeometryQuality();
        if (value == Utils.Quality.QualityState.Low || value == Utils.Quality.QualityState.Med)
        {
            LODGroup lod = GetComponentInChildren<LODGroup>();
            if (lod != null)
            {
                // The selector is added to the top LODGroup's object before that group and every
                // nested LODGroup under it are destroyed.
                QualityModelSelector selector = lod.gameObject.AddComponent<QualityModelSelector>();

                GameObject.Destroy(lod);

                LODGroup[] subLods = selector.GetComponentsInChildren<LODGroup>();
                for (int i = 0; i < subLods.Length; i++)
                {
                    GameObject.Destroy(subLods[i]);
                }
            }
        }
	}

	protected override void CommonDeinit()
	{
		base.CommonDeinit();
		ChangeModificatorObserver.UnSubscribe(ChangeUnitModifier);
	}

	protected void ReplaceTiltController<TTiltType>() where TTiltType:TiltController, new()
	{
		// Each call creates a fresh controller bound to this unit and the current container; the
		// previous controller is simply dropped.
		tiltController = new TTiltType();
		tiltController.SetOwner(this);
		tiltController.SetComponents(DgoComponents);
	}
	
	protected void ReplaceAnimationController<TAnimationType>() where TAnimationType:UnitAnimationController, new()
	{
		// The old controller is unsubscribed first so that its death event can no longer call
		// FinishDying.
		if (animationController != null) {
			animationController.DeathPlayedObserver.UnSubscribe(OnDeathAnimationPlayed);
		}
		
		animationController = new TAnimationType();
		animationController.SetOwner(this);
		animationController.SetComponents(DgoComponents);
		
		animationController.DeathPlayedObserver.Subscribe(OnDeathAnimationPlayed);
	}
	
	protected void AddWeaponControllers<TWeaponType>(int count = 1) where TWeaponType:WeaponController, new()
	{
		// Appends count controllers after the existing ones, and DataIndex matches each one's
		// array position: with 1 existing and count 2, the new indices are 1 and 2. A count of
		// zero or less does nothing.
		if (count > 0) {
			WeaponController[] newWeaponControllers = new WeaponController[weaponControllers.Length + count];
			weaponControllers.CopyTo(newWeaponControllers, 0);
			
			for (int i = weaponControllers.Length; i < weaponControllers.Length + count; i++) {
				newWeaponControllers[i] = new TWeaponType();
				newWeaponControllers[i].DataIndex = i;
				newWeaponControllers[i].SetOwner(this);
				newWeaponControllers[i].SetComponents(DgoComponents);
				
				newWeaponControllers[i].TargetAcquiredObserver.Subscribe(OnTargetAcquired);
				newWeaponControllers[i].TargetLockedObserver.Subscribe(OnTargetLocked);
				newWeaponControllers[i].TargetUnlockedObserver.Subscribe(OnTargetUnlocked);
				newWeaponControllers[i].TargetLostObserver.Subscribe(OnTargetLost);
			}
			weaponControllers = newWeaponControllers;
		}
	}
	
	protected void ReplaceWeaponControllers<TWeaponType>(int count = 1) where TWeaponType:WeaponController, new()
	{
		// Old controllers are unsubscribed so their events stop reaching this unit; the new ones
		// are indexed from 0 to count-1.
		if (weaponControllers != null) {
			foreach (WeaponController wc in weaponControllers) {
				wc.TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
				wc.TargetLockedObserver.UnSubscribe(OnTargetLocked);
				wc.TargetUnlockedObserver.UnSubscribe(OnTargetUnlocked);
				wc.TargetLostObserver.UnSubscribe(OnTargetLost);
			}
		}
		
		weaponControllers = new WeaponController[count];
		for (int i = 0; i < weaponControllers.Length; i++) {
			weaponControllers[i] = new TWeaponType();
			weaponControllers[i].DataIndex = i;
			weaponControllers[i].SetOwner(this);
			weaponControllers[i].SetComponents(DgoComponents);
			
			weaponControllers[i].TargetAcquiredObserver.Subscribe(OnTargetAcquired);
			weaponControllers[i].TargetLockedObserver.Subscribe(OnTargetLocked);
			weaponControllers[i].TargetUnlockedObserver.Subscribe(OnTargetUnlocked);
			weaponControllers[i].TargetLostObserver.Subscribe(OnTargetLost);
		}
	}
	
	public void SetParams(UnitConfigurator uc)
	{
		// Health is refilled to the new maximum at the same time.
		maxHealth = health = uc.MaxHealth;
		armor = uc.Armor;
		viewRange = uc.ViewRange;
		armorType = uc.ArmorType;
		bounty = uc.Bounty;
		scoresForKill = uc.ScoresForKill;
		targetPriority = uc.TargetPriority;
	}
	
	public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
	{
		// Selection is routed through the owner by id; DoSelectUnit shows or hides the selector.
		GetOwner().SelectSGO(GetId(), selected);
	}
	
	public override void DoSelectUnit(bool selected)
	{
		base.DoSelectUnit(selected);
		
		if (DgoComponents.selector != null) GameObjectUtils.SetVisibleRecursively(DgoComponents.selector, selected);
	}
	
	public void MoveUnit(Vector3 destPoint) {
		// The move is sent as a lock-step command stamped with the current battle move number;
		// DoMoveUnit applies it when the command runs.
		BattleControllers.GetLockStepController().SendBattleCommand(new MoveCommand(BattleControllers.GetLockStepController().BattleMoveNumber, GetOwner().GetId(), GetId(), destPoint));
	}

	public virtual void DoMoveUnit(Vector3 destPoint) {
		// Clears queued moves and any capture target before pushing the behavior's move task.
		PurgeMovementTasks();
		ResetCaptureWeapon();
		PushMovementTask(objectBehavior.GetMoveTask(destPoint));
	}
	
	public override void MyUpdate()
	{
        base.MyUpdate();

		if (State == ObjectState.Active) {
			animationController.Update();

			foreach (WeaponController wc in weaponControllers) {
				wc.Update();
			}
		}
		// Also updated while Dying so the death animation can play through and raise its end
		// event.
		if (State == ObjectState.Dying) {
			animationController.Update();
		}
	}
	
	public override void PreFixedUpdate()
	{
		base.PreFixedUpdate();
		
		if (State == ObjectState.Active) {
			tiltController.PreFixedUpdate();
			foreach (WeaponController wc in weaponControllers) {
				wc.PreFixedUpdate();
			}
		}
	}
	
	public override void MyFixedUpdate()
	{
		// Weapons tick before the base fixed update, and tilt ticks after it.
		if (State == ObjectState.Active) {
			foreach (WeaponController wc in weaponControllers) {
				wc.FixedUpdate();
			}
		}
		
		base.MyFixedUpdate();
		
		if (State == ObjectState.Active) {
			tiltController.FixedUpdate();
		}
	}
	
	public override void PostFixedUpdate()
	{
		base.PostFixedUpdate();
		
		if (State == ObjectState.Active) {
			foreach (WeaponController wc in weaponControllers) {
				wc.PostFixedUpdate();
			}
		}
	}
	
	public float GetFireRange(int controllerIndex = 0) {
		return weaponControllers[controllerIndex].FireRange;
	}
	
	public virtual bool HasTarget(int controllerIndex = 0, bool onlyIfLocked = true) {
		return weaponControllers[controllerIndex].HasTarget(onlyIfLocked);
	}

	public virtual void SetTarget(ObvoNexGameObject target, bool canLooseByDistance = false, int controllerIndex = -1) {
		int i = 0;
		int count = weaponControllers.Length;
		
		// A negative index means all controllers; otherwise only that one.
		if (controllerIndex >= 0) {
			i = controllerIndex;
			count = 1;
		}
		
		bool markerActivated = false;
		
		for (int j = i; j < i + count; j++) {
			weaponControllers[j].SetTarget(target, canLooseByDistance);
			
			// The marker is activated at most once, and only if some controller actually accepted
			// the target.
			if (target != null && weaponControllers[j].GetTarget() == target && !markerActivated) {
                target.ActivateTargetMarker();
				markerActivated = true;
			}
		}
	}
	
	public override ObvoNexGameObject GetTarget(int controllerIndex) {
		ObvoNexGameObject target = null;
		
		int i = 0;
		int count = weaponControllers.Length;
		
		if (controllerIndex >= 0) {
			i = controllerIndex;
			count = 1;
		}
		
		// Returns the first non-null target in index order, or null if none has one.
		for (int j = i; j < i + count; j++) {
			target = weaponControllers[j].GetTarget();
			
			if (target != null) {
				break;
			}
		}
		
		return target;
	}
	
	public bool IsTargettingIntent(int controllerIndex = 0) {
		return !weaponControllers[controllerIndex].CanLooseTargetByDistance();
	}
	
	public void SetMarkerMaterial(Material _material)
	{
		if (DgoComponents.minimapMarkerTf != null) {
			GameObjectUtils.SetSharedMaterialRecursively(DgoComponents.minimapMarker, _material,
			                                             null, null);
		}
	}
	
	public override void SetModelMaterial(Material material)
	{
		base.SetModelMaterial(material);
		
		if (DgoComponents.gfxTf != null) {
			GameObjectUtils.SetSharedMaterialRecursively(DgoComponents.gfx, material,
			                                             null,
			                                             new GameObjectUtils.MaterialsByNameFilter(ApplicationSettings.UnitMaterialsIgnoreMasks));
		}
	}
	
	public override void SetVisible(bool visible)
	{
		// Skips all the work when the visibility state does not change.
		if (visible == IsVisible()) {
			return;
		}
		
		base.SetVisible(visible);
		
		if (DgoComponents.gfx != null) {
			GameObjectUtils.SetVisibleRecursively(DgoComponents.gfx, visible);
		}
		if (DgoComponents.weapons != null) {
			foreach (GameObject go in DgoComponents.weapons) {
				GameObjectUtils.SetVisibleRecursively(go, visible);
			}
		}
		if (DgoComponents.weaponBases != null) {
			foreach (GameObject go in DgoComponents.weaponBases) {
				GameObjectUtils.SetVisibleRecursively(go, visible);
			}
		}
		if (DgoComponents.shadow != null) {
			GameObjectUtils.SetVisibleRecursively(DgoComponents.shadow, visible);
		}
		if (DgoComponents.minimapMarker != null) {
			GameObjectUtils.SetVisibleRecursively(DgoComponents.minimapMarker, visible);
		}
		if (DgoComponents.cardEffects != null) {
			BaseEffect[] cardEffects = DgoComponents.cardEffects.GetComponentsInChildren<BaseEffect>();
			foreach (BaseEffect effect in cardEffects) {
				effect.SetVisible(visible);
			}
		}
		
		if (DgoComponents.targetIndicator != null) {
			// The target indicator is hidden on both show and hide.
			GameObjectUtils.SetVisibleRecursively(DgoComponents.targetIndicator, false);
		}
		
		ShowHealthIndicator(IsHealthIndicatorNeeded());
		
		// When the unit shows again, the selector is restored to the stored selection state.
		if (visible) {
			DoSelectUnit(isSelected);
		}
	}
	
	public void SetObjectPosition(Vector3 pos, bool forceAgentDestination)
	{
		SetObjectPosition(pos);
		
		// Makes the mover's destination the new position and syncs the RVO agent, so the unit
		// holds the new spot instead of heading for its old destination.
		if (forceAgentDestination) {
			moverController.SetDestination(pos);
			
			RVOAgent agent = GetComponent<RVOAgent>();
			if (agent != null) {
				agent.UpdateAgentWithObject();
				RVOSimulator.Instance.UpdateSimulatorAgent(agent);
			}
		}
	}
	
	protected virtual void OnTargetAcquired(WeaponController wc) {
		targetAcquiredObserver.RaiseEvent(this, wc.DataIndex);
	}
	
	protected virtual void OnTargetLocked(WeaponController wc) {
		GetOwner().StartFireWithUnit(this, wc);
	}
	
	protected virtual void OnTargetUnlocked(WeaponController wc) {
		GetOwner().StopFireWithUnit(this, wc);
	}
	
	protected virtual void OnTargetLost(WeaponController wc) {
		targetLostObserver.RaiseEvent(this, wc.DataIndex);
	}

	public override void DoStartFire(WeaponController wc) {
		wc.StartFire();
	}
	
	public override void DoStopFire(WeaponController wc) {
		wc.StopFire();
	}
	
	protected override void PrepareToDie()
	{
		// Repeated calls during or after death return early.
		if (State == ObjectState.Dying || State == ObjectState.Dead) {
			return;
		}
		
		base.PrepareToDie();
		
		ReplaceMover<DoNothingMover>();
	}
	protected override void FinishDying()
	{
		SetVisible(false);
		
		// Subscriptions are dropped so the dead unit no longer reacts to weapon or death events.
		foreach (WeaponController wc in weaponControllers) {
			wc.TargetAcquiredObserver.UnSubscribe(OnTargetAcquired);
			wc.TargetLockedObserver.UnSubscribe(OnTargetLocked);
			wc.TargetUnlockedObserver.UnSubscribe(OnTargetUnlocked);
			wc.TargetLostObserver.UnSubscribe(OnTargetLost);
		}
		
		animationController.DeathPlayedObserver.UnSubscribe(OnDeathAnimationPlayed);
		
		base.FinishDying();
	}

	public UnitType UnitType
	{
		get {return unitType;}
		set {unitType = value;}
	}
	
	private void OnDeathAnimationPlayed() {
		FinishDying();
	}
	
	/// <summary>
	/// Delivery hides the unit, leaves it out of the checksum and freezes its movement until
	/// DoDeliver and Delivered restore it.
	/// </summary>
	public override void PrepareToDelive()
	{
		// hack
		damageMod = 1;
		
		base.PrepareToDelive();
		IncludeInCheckSum = false;
		SetVisible(false);
		ReplaceMover<DoNothingMover>();
	}
	
	public override void DoDeliver()
	{
		base.DoDeliver();
		
		ReplaceMover<DoNothingMover>();
		
		SetVisible(true);
		DoSelectUnit(false);
		Health = MaxHealth;
	}
	
	public override void Delivered()
	{
		base.Delivered();
		
		// Pathfinding, checksum inclusion and full health are restored once delivery ends.
		ReplaceMover<PathFindingMover>();
		IncludeInCheckSum = true;
		Health = MaxHealth;
	}
	
	public virtual void EnableWeapons(bool enable, int controllerIndex = 0)
	{
		// An index at or beyond the controller count is ignored.
		if (weaponControllers.Length > controllerIndex) {
			weaponControllers[controllerIndex].Enable(enable);
		}
	}
	
	public bool CanReachWithFire(Vector3 targetPos)
	{
		// Compares the plain distance with controller 0's fire range: a distance of 9 with a range
		// of 10 gives true.
		float distSqr = Vector3.Distance(GetSimulationPosition(), targetPos);
		return distSqr <= GetFireRange();
	}

	public bool CanReachWithFire(ObvoNexGameObject target, int controllerIndex = 0)
	{
		// The target's layer mask and the controller's reachable mask must share at least one bit.
		bool canReach = !((target.BattleLayerMask & weaponControllers[controllerIndex].GetReachableBattleLayerMask()) == 0);
		canReach = canReach && CanReachWithFire(target.GetSimulationPosition());
		
		return canReach;
	}

	public bool HasUnreachableAgressors()
	{
		bool has = false;
		// Stops at the first aggressor out of reach; with no aggressors the result is false.
		for (int i = 0; i < GetAggressorsCount(); i++) {
			ObvoNexGameObject aggressor = GetAggressorAt(i);
			
			if (!CanReachWithFire(aggressor)) {
				has = true;
				break;
			}
		}
		
		return has;
	}
	
	public int GetWeaponControllersCount() {
		return weaponControllers.Length;
	}
	
	private void ResetCaptureWeapon()
	{
		int count = GetWeaponControllersCount();
		for (int i = 0; i < count; i++)
		{
			// Only capture controllers lose their target; other weapons keep theirs.
			CaptureWeaponController ccc = GetWeaponController(i) as CaptureWeaponController;
			if (ccc != null) 
			{
				ccc.SetTarget(null);
			}
		}
	}
	
	public void SetSelectionMarkerMaterial(Material newMaterial)
	{
		GameObjectUtils.SetSharedMaterialRecursively(DgoComponents.selector, newMaterial,
		                                             null, null);
	}
	
	protected override void UpdateAttributes(float deltaTime)
	{
		base.UpdateAttributes(deltaTime);
		if (DgoComponents.rvoAgent) {
			// Passes the offset from neutral: a max speed modifier of 1.2 becomes 0.2.
			DgoComponents.rvoAgent.SpeedModificator = gameObjectParamMod.GetModificator(AttrType.MaxSpeed) - 1;
		}
	}
	
	protected override void EnableEssentialAnimations(bool enable)
	{
		base.EnableEssentialAnimations(enable);
		
		if (DgoComponents != null) {
			if (DgoComponents.animation != null) {
                DgoComponents.animation.enabled = enable;
			}
			// For each weapon base, enables or disables the first Animation found, including
			// inactive ones, on the weapon or, failing that, on its base. This expects the weapons
			// array to be at least as long as weaponBases.
			for (int i = 0; i < DgoComponents.weaponBases.Length; i++) {
				Animation[] anims = DgoComponents.weapons[i].GetComponentsInChildren<Animation>(true);
				if (anims.Length == 0) {
					anims = DgoComponents.weaponBases[i].GetComponentsInChildren<Animation>(true);
				}
				
				if (anims.Length > 0) {
                    anims[0].enabled = enable;
				}
			}
		}
	}
	
	protected virtual void ChangeUnitModifier(bool setMode, ParamModificator.HCModDesc desc)
	{
		// Dirrrty hack
		if (desc.atype == AttrType.DisableFire) {
			// Setting DisableFire saves each controller's enabled flag and disables it; unsetting
			// restores each flag by index and clears the list. Example: flags true and false are
			// saved, both weapons go off, and on unset they become true and false again.
			if (weaponModeBackUp == null) weaponModeBackUp = new List<bool>();
			
			if (setMode) {
				// A non-empty list at set time means an earlier set was never unset; it is logged
				// and discarded.
				if (weaponModeBackUp.Count != 0) DebugExtension.Log("Disable fire error!");
				weaponModeBackUp.Clear();
			}
			
			int count = GetWeaponControllersCount();
			for (int i = 0; i < count; i++)
			{
				WeaponController weaponController = GetWeaponController(i);
				if (setMode)
				{
					weaponModeBackUp.Add(weaponController.Enabled);
					weaponController.Enable(false, false);
				}
				else weaponController.Enable(weaponModeBackUp[i], false);
			}
			
			if (!setMode) {
				weaponModeBackUp.Clear();
			}
		}
		// The applied-modifier event is raised only when a modifier is set, not when it is
		// removed.
		if (setMode) {
			AppliedModificatorObserver.RaiseEvent(this, desc);
		}
	}
	
	public virtual void EndSceneSignal() { }
}
