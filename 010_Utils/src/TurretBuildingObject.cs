/*
 * Runs a turret building with a single weapon controller, chosen in CommonInit by build type, and
 * a small state machine. UpdateSM, called from MyFixedUpdate with the fixed step, advances
 * construction and switches between Armed and Disarmed as IsFireGranted changes. SetState runs
 * each state's entry actions only on an actual change. The weapon controller is updated in all
 * four update phases, but only while Armed, and its target events go to this object's observers or
 * to the owning player. After death, TryResurect revives the turret and rearms it through
 * PrepareToMapStart.
 */
using System.Collections.Generic;
using UnityEngine;
using Network.Data.Battle;


public class TurretBuildingObject : BuildingObject, ITargetSeeker
{

	private enum TurretBuildingState
	{
		Idle,
		Building,
		Armed,
		Disarmed,
		Destroy
	}

	/// <summary>
	/// Animation requests handled by SetAnimation; None is only the initial value, since no shown
	/// call requests it.
	/// </summary>
	private enum TurrentAnimation
	{
		None = 0,
		Idle = 1,
		Building = 2,
		Fire = 3,
		Destroy = 4
	}


	/// <summary>
	/// True only while Resurect runs, so PrepareToMapStart rearms the turret even when
	/// destroyedOnStart is set.
	/// </summary>
	private bool resurectMode = false;

	private TurretBuildingState myState = TurretBuildingState.Idle;
	protected CombinedTurretBuildingComponentsContainer turret_building_components;
	// Когда станет ясен критерий правильного объединения классов, будет смысл от него отказаться.
	protected CombinedTurretBuildingComponentsContainer TBComponents
	{
		get { return turret_building_components; }
		set { turret_building_components = value; }
	}

	protected WeaponController weaponController;
	/// <summary>
	/// Maximum damage scaled by the damage modifier, e.g. MaxDps 12 with modifier 1.5 gives 18.
	/// </summary>
	public override float CurrentDps { get { return this.MaxDps * this.GetDamageModificator(); } }
	public override float MaxDps
	{
		get
		{
			float _result = 0f;
			if (weaponController != null)
			{
				_result = (float)weaponController.Damage;
			}
			// Truncated through int, so damage 12.7 reports 12; with no weapon controller the
			// result is 0.
			return (int)_result;
		}
	}
	
	private TurrentAnimation currentAnimationState = TurrentAnimation.None;

	public HCString[] missilePrefabNames;

	protected override void CommonInit()
	{
		// Cleared before base init so a regular creation never takes the resurrection path.
		resurectMode = false; //для основного создания
		base.CommonInit();
		ArmedObjectConfigurator _ac = (ArmedObjectConfigurator)this.buildingConfigurator;
		viewRange = _ac.ViewRange;
		// Built before the weapon is replaced, because ReplaceWeaponController hands these
		// components to the new controller.
		TBComponents = new CombinedTurretBuildingComponentsContainer(this);
		DoSelectUnit(false);

		// Air turrets also receive projectile prefab names; build types other than the three
		// listed keep the current weapon controller, which may be null.
		if (this.buildType == BuildingType.AirTurret)
		{
			this.ReplaceWeaponController<AirTurretWeaponController>();
			((AirTurretWeaponController)this.weaponController).ProjectilePrefabNames = HCString.ConvertCollection(this.missilePrefabNames);
		}
		else if (this.buildType == BuildingType.Turret || this.buildType == BuildingType.TurretMark2)
		{
			this.ReplaceWeaponController<GroundTurretWeaponController>();
		}
		if (this.weaponController != null)
		{
			// Subscribed after replacement so the fire clip and shot sound follow the controller
			// actually in use.
			this.weaponController.ShootVisualsStartedObserver.Subscribe(OnStartShootAnimation);
		}
		// myState already starts as Idle, so on first init this runs no entry actions.
		SetState(TurretBuildingState.Idle);
	}
	protected override void CommonDeinit()
	{
		base.CommonDeinit();
		if (this.weaponController != null)
		{
			this.weaponController.ShootVisualsStartedObserver.UnSubscribe(OnStartShootAnimation);
		}
	}

	protected void ReplaceWeaponController<TWeaponType>() where TWeaponType : WeaponController, new()
	{
		// The old controller's target events are detached so it no longer drives target or fire
		// notifications for this turret.
		if (this.weaponController != null)
		{
			this.weaponController.TargetAcquiredObserver.UnSubscribe(this.OnTargetAcquired);
			this.weaponController.TargetLockedObserver.UnSubscribe(this.OnTargetLocked);
			this.weaponController.TargetUnlockedObserver.UnSubscribe(this.OnTargetUnlocked);
			this.weaponController.TargetLostObserver.UnSubscribe(this.OnTargetLost);
		}
		this.weaponController = new TWeaponType();
		if (this.weaponController != null)
		{
			this.weaponController.SetOwner(this);
			this.weaponController.SetComponents(this.TBComponents);
			// Parameters come from the building configurator, which must be an
			// ArmedObjectConfigurator or the cast throws.
			this.weaponController.SetParams(new WeaponConfigurator((ArmedObjectConfigurator)this.buildingConfigurator));
			this.weaponController.TargetAcquiredObserver.Subscribe(this.OnTargetAcquired);
			this.weaponController.TargetLockedObserver.Subscribe(this.OnTargetLocked);
			this.weaponController.TargetUnlockedObserver.Subscribe(this.OnTargetUnlocked);
			this.weaponController.TargetLostObserver.Subscribe(this.OnTargetLost);
		}
		else
		{
			DebugExtension.LogWarning("can't create weaponController in TurretBuildingObject");
		}
	}
	private void SetState(TurretBuildingState newState)
	{
		// Re-entering the current state does nothing, so entry actions run once per transition.
		if (newState != myState)
		{
			switch (newState)
			{
			case TurretBuildingState.Idle:
				ShowHealthIndicator(false);
				ShowProgressBar(false);
				break;
			case TurretBuildingState.Building:
				// Construction starts at 1 health with progress reset to 0; UpdateSM raises health
				// to maxHealth when finished.
				Health = 1f; ProgressChangedObserver.RaiseEvent(0f);
				ShowHealthIndicator(false);
				ShowProgressBar(true);
				buildTimer = 0;
				break;
			case TurretBuildingState.Armed:
				weaponController.Enable(true);
				ShowHealthIndicator(MutableApplicationSettings.Instance.permanentHealth);
				ShowProgressBar(false);
				break;
			case TurretBuildingState.Disarmed:
				weaponController.Enable(false);
				break;
			case TurretBuildingState.Destroy:
				ShowHealthIndicator(false);
				ShowProgressBar(false);
				if (isSelected)
				{
					Player them = this.GetOwner();
					if (them != null)
					{
						them.SelectSGO(this, false);
					}
				}
				this.SetAnimation(TurrentAnimation.Destroy);
				break;
			}
			myState = newState;
		}
	}

	private void UpdateSM(float deltaTime)
	{
		switch (myState)
		{
		case TurretBuildingState.Idle:
			break;
		case TurretBuildingState.Building:
			// Example: with BuildTime 5 and a 0.02 fixed step, about 250 steps pass before the
			// turret is armed.
			buildTimer += deltaTime;
			ProgressChangedObserver.RaiseEvent(RelativeBuildProgress);
			if (buildTimer >= BuildTime)
			{
				SetState(TurretBuildingState.Armed);
				Health = maxHealth;
				ShowProgressBar(false);
				RefreshActions();
			}
			break;
		case TurretBuildingState.Armed:
			// Armed and Disarmed swap on the fixed step whenever IsFireGranted changes, enabling
			// or disabling the weapon on entry.
			if (!IsFireGranted())
			{
				SetState(TurretBuildingState.Disarmed);
			}
			break;
		case TurretBuildingState.Disarmed:
			if (IsFireGranted())
			{
				SetState(TurretBuildingState.Armed);
			}
			break;
		case TurretBuildingState.Destroy:
			break;
		}
	}

	public override void PrepareToMapStart()
	{
		base.PrepareToMapStart();
		if (this.TBComponents.FittingCollider != null)
			this.TBComponents.FittingCollider.enabled = false;
		// Jumps straight to Armed at full health, bypassing Building, while still playing the
		// Activation clip; a turret destroyed on start keeps its state unless resurrecting.
		if (destroyedOnStart == false || this.resurectMode)
		{
			Health = maxHealth;
			SetState(TurretBuildingState.Armed);
			SetAnimation(TurrentAnimation.Building);
		}
	}

	public override void MyUpdate()
	{
		base.MyUpdate();

		this.UpdateAnimation();

		// The weapon only updates while Armed; Building, Disarmed and Destroy freeze it.
		if (this.myState == TurretBuildingState.Armed)
		{
			this.weaponController.Update();
		}
	}

	public override void PreFixedUpdate()
	{
		base.PreFixedUpdate();

		if (this.myState == TurretBuildingState.Armed)
		{
			this.weaponController.PreFixedUpdate();
		}
	}

	public override void MyFixedUpdate()
	{
		base.MyFixedUpdate();

		// The state machine advances on the fixed step, before the weapon's own fixed update.
		this.UpdateSM(Time.fixedDeltaTime);

		if (this.myState == TurretBuildingState.Armed)
		{
			this.weaponController.FixedUpdate();
		}
	}

	public override void PostFixedUpdate()
	{
		base.PostFixedUpdate();
		if (this.myState == TurretBuildingState.Armed)
		{
			this.weaponController.PostFixedUpdate();
		}
	}

	/// <summary>
	/// Acquired and lost targets are republished on this object's observers with the controller's
	/// DataIndex.
	/// </summary>
	protected virtual void OnTargetAcquired(WeaponController weaponController)
	{
		base.targetAcquiredObserver.RaiseEvent(this, weaponController.DataIndex);
	}
	protected virtual void OnTargetLocked(WeaponController weaponController)
	{
		// Locking and unlocking go through the owning player rather than firing directly, so
		// GetOwner must not return null here.
		GetOwner().StartFireWithUnit(this, weaponController);
	}
	protected virtual void OnTargetUnlocked(WeaponController weaponController)
	{
		GetOwner().StopFireWithUnit(this, weaponController);
	}
	protected virtual void OnTargetLost(WeaponController weaponController)
	{
		base.targetLostObserver.RaiseEvent(this, weaponController.DataIndex);
	}
	public override void DoStartFire(WeaponController _wc)
	{
		weaponController.StartFire();
		// The Fire state only stops the current clip; the fire clip itself is played by
		// OnStartShootAnimation when shoot visuals start.
		SetAnimation(TurrentAnimation.Fire);
	}
	public override void DoStopFire(WeaponController _wc)
	{
		weaponController.StopFire();
		SetAnimation(TurrentAnimation.Idle);
	}

	public override void StartBuilding()
	{
		base.StartBuilding();
		SetState(TurretBuildingState.Building);
	}

	#region ITargetSeeker Members
	public Observer<ObvoNexGameObject, int> GetTargetAcquiredObserver()
	{
		return this.TargetAcquiredObserver;
	}
	public Observer<ObvoNexGameObject, int> GetTargetLostObserver()
	{
		return this.TargetLostObserver;
	}
	/// <summary>
	/// Only one controller exists, so controllerIndex is ignored here and in HasTarget.
	/// </summary>
	public override ObvoNexGameObject GetTarget(int controllerIndex)
	{
		return weaponController.GetTarget();
	}
	public virtual bool IsTargettingIntent(int controllerIndex)
	{
		return this.weaponController.CanLooseTargetByDistance() == false;
	}
	#endregion
	#region DIE
	protected override void PrepareToDie()
	{
		base.PrepareToDie();
		SetState(TurretBuildingState.Destroy);
		ShowDestroyAnimation();
	}
	#endregion

	#region SELECT
	public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
	{
		// A destroyed turret can only be deselected unless force_select is set; force_select
		// itself is always passed to the base as false.
		if (this.myState != TurretBuildingState.Destroy || force_select == true)
		{
			base.SelectUnit(selected, initiator, false);
		}
		else
		{
			base.SelectUnit(false, initiator, false);
		}
	}
	#endregion
	#region ITargetSeeker Members

	public int GetWeaponControllersCount()
	{
		return 1;
	}
	#endregion

	public override bool IsBuildMode()
	{
		return TurretBuildingState.Building == this.myState;
	}

	public bool HasTarget(int controllerIndex = 0, bool onlyIfLocked=true)
	{
		return this.weaponController.HasTarget(onlyIfLocked);
	}

	private void SetAnimation(TurrentAnimation targetAnimation)
	{
		bool _isPlaying = false;
		// Without an animation component nothing is played and currentAnimationState is left
		// unchanged.
		if (this.turret_building_components.animation != null)
		{
			this.currentAnimationState = targetAnimation;
			switch (targetAnimation)
			{
				case TurrentAnimation.Idle:
					this.turret_building_components.animation.Stop();
					if (this.turret_building_components.shooterAtlasAnimation != null)
					{
						this.turret_building_components.shooterAtlasAnimation.Stop();
					}

					turret_building_components.animation.wrapMode = WrapMode.Default;
					break;
				case TurrentAnimation.Building:
					this.turret_building_components.animation.Stop();
					turret_building_components.animation.wrapMode = WrapMode.Default;
					// Queued play of the Activation clip, with the activation sound when an audio
					// component is present.
					_isPlaying = this.turret_building_components.animation.Play("Activation", AnimationPlayMode.Queue);
					if (this.AC != null)
					{
						this.AC.TriggerEvent(AudioEvent.EventActivation);
					}
					break;
				case TurrentAnimation.Fire:
					this.turret_building_components.animation.Stop();
					turret_building_components.animation.wrapMode = WrapMode.Default;
					break;
				case TurrentAnimation.Destroy:
					this.turret_building_components.animation.Stop();
					turret_building_components.animation.wrapMode = WrapMode.Default;
					_isPlaying = this.turret_building_components.animation.Play("Destroy");
					break;
			}
		}
	}
	private void UpdateAnimation()
	{
		if (this.turret_building_components.animation != null)
		{
			switch (this.currentAnimationState)
			{
				case TurrentAnimation.Idle:
					break;
				case TurrentAnimation.Building:
					break;
				case TurrentAnimation.Fire:
					break;
				case TurrentAnimation.Destroy:
					break;
			}
		}
	}

	protected override void Resurect()
	{
		// Set before base.Resurect and PrepareToMapStart so the latter rearms the turret, then
		// cleared.
		resurectMode = true;
		base.Resurect();
		PrepareToMapStart();
		resurectMode = false;
	}

	public override bool TryResurect()
	{
		bool _isResurrected = false;
		// Revives only a turret that is both in Destroy and no longer alive; the result tells
		// whether it did.
		if (myState == TurretBuildingState.Destroy && !IsAlive())
		{
			Resurect();
			_isResurrected = true;
		}
		return _isResurrected;
	}

	#region bulletsShootVisual

	/// <summary>
	/// Restarts the Fire clip and the shooter atlas animation from the beginning and plays the shot
	/// sound on each shoot visual.
	/// </summary>
	private void OnStartShootAnimation(WeaponController wc)
	{
		if (this.turret_building_components.animation != null)
		{
			this.turret_building_components.animation.Stop();
			this.turret_building_components.animation.Play("Fire");
		}
		if (this.turret_building_components.shooterAtlasAnimation != null)
		{
			this.turret_building_components.shooterAtlasAnimation.Stop();
			this.turret_building_components.shooterAtlasAnimation.Play();
		}
		if (this.AC != null)
		{
			this.AC.TriggerEvent(AudioEvent.EventShot);
		}
	}
	#endregion
}
