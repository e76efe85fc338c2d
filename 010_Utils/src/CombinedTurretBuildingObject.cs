/*
 * Implements a turret building with two weapon controllers: index 0 targets air and index 1
 * targets ground. A small state machine moves it from Idle through Building to Armed, and then to
 * Destroy. CommonInit creates the turret's component container first and then builds both
 * controllers, which subscribe to their target events. Those events are forwarded to the owner's
 * fire start and stop calls and to the shared acquired and lost observers. Weapon updates run only
 * while Armed. The fixed update advances the build timer, which switches to Armed when it reaches
 * BuildTime.
 */
using System;
using UnityEngine;

public class CombinedTurretBuildingObject : BuildingObject, ITargetSeeker
{
    private enum CombinedTurretBuildingState
    {
        Idle = 0,
        Building = 1,
        Armed = 2,
        Destroy = 3
    }
    /// <summary>
    /// Starts as Idle, because the first enum value is zero, until StartBuilding or
    /// PrepareToMapStart changes it.
    /// </summary>
    private CombinedTurretBuildingObject.CombinedTurretBuildingState myState;

    protected CombinedTurretBuildingComponentsContainer combined_turret_building_components;

    public WeaponConfigurator AirWeaponParams;
    public WeaponConfigurator GroundWeaponParams;

    public HCString[] missilePrefabNames;           // flying missile prefab, etc

    protected AirTurretWeaponController weaponControllerAir;
    protected GroundTurretWeaponController weaponControllerGround;

    protected CombinedTurretBuildingComponentsContainer TBComponents
    {
        get
        {
            return combined_turret_building_components;
        }
        set
        {
            combined_turret_building_components = value;
        }
    }

    /// <summary>
    /// MaxDps scaled by the current damage modifier.
    /// </summary>
    public override float CurrentDps
    {
        get
        {
            return MaxDps * GetDamageModificator();
        }
    }

    /// <summary>
    /// Sums the damage of both controllers, then truncates the sum to a whole number. For example,
    /// 12.7 + 3.5 = 16.2 gives 16.
    /// </summary>
    public override float MaxDps
    {
        get
        {
            DebugExtension.LogError("Not used sigment");
            float res = 0.0f;
            if (weaponControllerAir != null) {
                res += weaponControllerAir.Damage;
            }
            if (weaponControllerGround != null) {
                res += weaponControllerGround.Damage;
            }
            return (int)res;
        }
    }

    protected override void CommonInit()
    {
        base.CommonInit();
        // The container must exist before the controllers are created, because
        // ReplaceWeaponController passes it to them.
        TBComponents = new CombinedTurretBuildingComponentsContainer(this);
        DoSelectUnit(false);

        ReplaceWeaponController<AirTurretWeaponController>();
        ReplaceWeaponController<GroundTurretWeaponController>();

        // Only the air controller receives projectile prefab names.
        weaponControllerAir.ProjectilePrefabNames = HCString.ConvertCollection(missilePrefabNames);
    }

    /// <summary>
    /// Creates a fresh controller of the given type and picks the air or ground slot by its runtime
    /// type. The previous controller's handlers are unsubscribed first, so it stops reporting to
    /// this turret. For any other type, the new instance is dropped.
    /// </summary>
    protected void ReplaceWeaponController<TWeaponType>() where TWeaponType : WeaponController, new()
    {
        TWeaponType typeChecker = new TWeaponType();
        if (typeChecker is AirTurretWeaponController) {
            if (weaponControllerAir != null) {
                weaponControllerAir.TargetAcquiredObserver.UnSubscribe(OnAirTargetAcquired);
                weaponControllerAir.TargetLockedObserver.UnSubscribe(OnAirTargetLocked);
                weaponControllerAir.TargetUnlockedObserver.UnSubscribe(OnAirTargetUnlocked);
                weaponControllerAir.TargetLostObserver.UnSubscribe(OnAirTargetLost);
            }
            weaponControllerAir = typeChecker as AirTurretWeaponController;
            weaponControllerAir.SetOwner(this);
            weaponControllerAir.SetComponents(TBComponents);
            weaponControllerAir.SetParams(AirWeaponParams,null);
            weaponControllerAir.TargetAcquiredObserver.Subscribe(OnAirTargetAcquired);
            weaponControllerAir.TargetLockedObserver.Subscribe(OnAirTargetLocked);
            weaponControllerAir.TargetUnlockedObserver.Subscribe(OnAirTargetUnlocked);
            weaponControllerAir.TargetLostObserver.Subscribe(OnAirTargetLost);
        } else if (typeChecker is GroundTurretWeaponController) {
            if (weaponControllerGround != null) {
                weaponControllerGround.TargetAcquiredObserver.UnSubscribe(OnGroundTargetAcquired);
                weaponControllerGround.TargetLockedObserver.UnSubscribe(OnGroundTargetLocked);
                weaponControllerGround.TargetUnlockedObserver.UnSubscribe(OnGroundTargetUnlocked);
                weaponControllerGround.TargetLostObserver.UnSubscribe(OnGroundTargetLost);
            }
            weaponControllerGround = typeChecker as GroundTurretWeaponController;
            weaponControllerGround.SetOwner(this);
            weaponControllerGround.SetComponents(TBComponents);
            weaponControllerGround.SetParams(GroundWeaponParams,null);
            weaponControllerGround.TargetAcquiredObserver.Subscribe(OnGroundTargetAcquired);
            weaponControllerGround.TargetLockedObserver.Subscribe(OnGroundTargetLocked);
            weaponControllerGround.TargetUnlockedObserver.Subscribe(OnGroundTargetUnlocked);
            weaponControllerGround.TargetLostObserver.Subscribe(OnGroundTargetLost);
        }
    }

    /// <summary>
    /// Both controllers run only while Armed, so they do not update during Idle, Building or
    /// Destroy.
    /// </summary>
    public override void MyUpdate()
    {
        base.MyUpdate();
        if (myState == CombinedTurretBuildingState.Armed) {
            if (weaponControllerAir != null) {
                weaponControllerAir.Update();
            }
            if (weaponControllerGround != null) {
                weaponControllerGround.Update();
            }
        }
    }

    public override void PreFixedUpdate()
    {
        base.PreFixedUpdate();
        if (myState == CombinedTurretBuildingState.Armed) {
            weaponControllerAir.PreFixedUpdate();
            weaponControllerGround.PreFixedUpdate();
        }
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        // The state machine runs before the weapon step. On the tick where building finishes, the
        // state is already Armed, so the weapons' FixedUpdate runs in that same tick.
        UpdateSM(Time.fixedDeltaTime);
        if (myState == CombinedTurretBuildingState.Armed) {
            weaponControllerAir.FixedUpdate();
            weaponControllerGround.FixedUpdate();
        }
    }

    public override void PostFixedUpdate()
    {
        base.PostFixedUpdate();
        if (myState == CombinedTurretBuildingState.Armed) {
            weaponControllerAir.PostFixedUpdate();
            weaponControllerGround.PostFixedUpdate();
        }
    }

    /// <summary>
    /// Acquired and lost events from either controller go to the turret's shared observers, with
    /// the controller's data index passed along.
    /// </summary>
    protected void OnAirTargetAcquired(WeaponController wc)
    {
        targetAcquiredObserver.RaiseEvent(this, wc.DataIndex);
    }

    protected void OnGroundTargetAcquired(WeaponController wc)
    {
        targetAcquiredObserver.RaiseEvent(this, wc.DataIndex);
    }

    /// <summary>
    /// A locked target starts firing through the owner, and an unlocked target stops it. The
    /// controller that raised the event is chosen explicitly.
    /// </summary>
    protected void OnAirTargetLocked(WeaponController wc)
    {
        GetOwner().StartFireWithUnit(this, weaponControllerAir);
    }

    protected void OnGroundTargetLocked(WeaponController wc)
    {
        GetOwner().StartFireWithUnit(this, weaponControllerGround);
    }

    protected void OnAirTargetUnlocked(WeaponController wc)
    {
        GetOwner().StopFireWithUnit(this, weaponControllerAir);
    }

    protected void OnGroundTargetUnlocked(WeaponController wc)
    {
        GetOwner().StopFireWithUnit(this, weaponControllerGround);
    }

    protected void OnAirTargetLost(WeaponController wc)
    {
        targetLostObserver.RaiseEvent(this, wc.DataIndex);
    }

    protected void OnGroundTargetLost(WeaponController wc)
    {
        targetLostObserver.RaiseEvent(this, wc.DataIndex);
    }

    public override void DoStartFire(WeaponController _wc)
    {
        _wc.StartFire();
    }

    public override void DoStopFire(WeaponController _wc)
    {
        _wc.StopFire();
    }

    /// <summary>
    /// Only the Building state does work each tick. For example, with BuildTime 5 and a fixed step
    /// of 0.02, progress is reported for 250 ticks before the turret becomes Armed at full health
    /// with the progress bar hidden.
    /// </summary>
    private void UpdateSM(float deltaTime)
    {
        switch (myState) {
            case CombinedTurretBuildingState.Idle:
                break;

            case CombinedTurretBuildingState.Building:
                buildTimer += deltaTime;
                ProgressChangedObserver.RaiseEvent(RelativeBuildProgress);
                if (buildTimer >= BuildTime) {
                    SetState(CombinedTurretBuildingState.Armed);
                    Health = maxHealth;
                    ShowProgressBar(false);
                    RefreshActions();
                }
                break;
        }
    }

    /// <summary>
    /// Runs the entry actions for the new state, then records it. Entering Building resets the
    /// timer and reports zero progress. Entering Armed enables the weapon colliders and restores
    /// full health. Entering Destroy disables the colliders and deselects the turret.
    /// </summary>
    private void SetState(CombinedTurretBuildingState newState)
    {
        switch (newState) {
            case CombinedTurretBuildingState.Idle:
                ShowHealthIndicator(false);
                ShowProgressBar(false);
                break;

            case CombinedTurretBuildingState.Building:

                // Construction starts from one health point rather than full health.
                Health = 1.0f;
                ProgressChangedObserver.RaiseEvent(0.0f);
                ShowHealthIndicator(false);
                ShowProgressBar(true);
                buildTimer = 0.0f;
                break;

            case CombinedTurretBuildingState.Armed:

                if (combined_turret_building_components.weaponColliderAir != null) {
                    TBComponents.weaponColliderAir.GetComponent<Collider>().enabled = true;
                }
                if (combined_turret_building_components.weaponColliderGround != null) {
                    TBComponents.weaponColliderGround.GetComponent<Collider>().enabled = true;
                }
                ShowHealthIndicator(false);
                ShowProgressBar(false);

                Health = maxHealth;
                break;

            case CombinedTurretBuildingState.Destroy:
                ShowHealthIndicator(false);
                ShowProgressBar(false);
                if (combined_turret_building_components.weaponColliderAir != null) {
                    TBComponents.weaponColliderAir.GetComponent<Collider>().enabled = false;
                }
                if (combined_turret_building_components.weaponColliderGround != null) {
                    TBComponents.weaponColliderGround.GetComponent<Collider>().enabled = false;
                }

                if (isSelected) {
                    Player player = GetOwner();
                    if (player != null) {
                        player.SelectSGO(this, false);
                    }
                }
                break;

            default:
                break;
        }
        myState = newState;
    }

    /// <summary>
    /// Fitting ends in the base class first, then construction begins.
    /// </summary>
    public override void StartBuilding()
    {
        base.StartBuilding();
        SetState(CombinedTurretBuildingState.Building);
    }

    // ******************* ITargetSeeker implementation

    public int GetWeaponControllersCount()
    {
        // Always two: air at index 0 and ground at index 1.
        return 2;
    }

    /// <summary>
    /// Any index other than 0 or 1 returns null.
    /// </summary>
    public override ObvoNexGameObject GetTarget(int controllerIndex)
    {
        ObvoNexGameObject res = null;
        if (controllerIndex == 0) {
            res = weaponControllerAir.GetTarget();
        } else if (controllerIndex == 1) {
            res = weaponControllerGround.GetTarget();
        }
        return res;
    }

    /// <summary>
    /// Reports intent to keep a target when the controller cannot lose it by distance. Unknown
    /// indexes give false.
    /// </summary>
    public bool IsTargettingIntent(int controllerIndex)
    {
        bool res = false;
        if (controllerIndex == 0) {
            res = !weaponControllerAir.CanLooseTargetByDistance();
        } else if (controllerIndex == 1) {
            res = !weaponControllerGround.CanLooseTargetByDistance();
        }
        return res;
    }

    public Observer<ObvoNexGameObject, int> GetTargetAcquiredObserver()
    {
        return TargetAcquiredObserver;
    }

    public Observer<ObvoNexGameObject, int> GetTargetLostObserver()
    {
        return TargetLostObserver;
    }

    /// <summary>
    /// Turrets placed on the map skip construction. The fitting collider is disabled and the turret
    /// goes straight to Armed.
    /// </summary>
    public override void PrepareToMapStart()
    {
        base.PrepareToMapStart();
        if (combined_turret_building_components.FittingCollider != null) {
            combined_turret_building_components.FittingCollider.enabled = false;
        }
        SetState(CombinedTurretBuildingState.Armed);
    }

    /// <summary>
    /// The Destroy state is entered after the base class has removed the building, and then the
    /// destruction visuals are played.
    /// </summary>
    protected override void PrepareToDie()
    {
        base.PrepareToDie();
        SetState(CombinedTurretBuildingState.Destroy);
        ShowDestroyAnimation();
    }

    /// <summary>
    /// A destroyed turret can only be deselected, whatever was requested. force_select is never
    /// passed on.
    /// </summary>
    public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
    {
        if (myState != CombinedTurretBuildingState.Destroy) {
            base.SelectUnit(selected, initiator,false);
        }
        else { //turn off selection if unit is destroyed
            base.SelectUnit(false, initiator,false);
        }
    }

    public override bool IsBuildMode()
    {
        return CombinedTurretBuildingState.Building == myState;
    }


    /// <summary>
    /// Defaults to the air controller and to locked targets only. An unknown index returns false.
    /// </summary>
    public bool HasTarget(int controllerIndex = 0, bool onlyIfLocked=true)
    {
        if(controllerIndex == 0)
        {
            return weaponControllerAir.HasTarget(onlyIfLocked);
        }

        if (controllerIndex == 1)
        {
            return weaponControllerGround.HasTarget(onlyIfLocked);
        }

        return false;
    }
}
