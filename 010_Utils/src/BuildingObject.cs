/*
 * Defines a placeable, damageable building: it reads its stats from a named configurator, places
 * itself in the world, tracks construction progress and keeps its visuals in step with health,
 * ownership and visibility. Initialization runs PreInit, which creates the component container and
 * marks the object as in reserve, then CommonInit, which looks up the configurator, applies stats,
 * sets up indicators and caches the navigation obstacle components. Placement runs PrepareFitting,
 * then the trigger callbacks count overlapping buildings and units, IsCanBuild checks the count
 * and the control-tower distance, and StartBuilding ends fitting. Derived types drive the build
 * timer and call ShowProgressBar.
 */
using System;
using UnityEngine;

public class BuildingObject : StaticGameObject
{
    [SerializeField]
    protected string buildingConfiguratorName;

    protected DamageableObjectConfigurator buildingConfigurator;
    public int BuildCost;
    public float BuildTime;
    public bool destroyedOnStart;

    protected float buildTimer;

    private ControlPointObject controlTower;

    private bool progressVisible;
    private bool healthVisible;
    private bool fittingMode;
    private int fittingObstacles;
    private bool inReserve;

    private UnityEngine.NavMeshObstacle navMeshObstacle;
    private NavMeshToRVOObstacleHelper navMeshtoRvoHelper;

    protected bool supressHealthIndicator;
    protected bool supressProgressIndicator;
    protected OnUnitTargetIndicator captureIndicator;

    // progress-bar
    private readonly Observer<float> progressChangedObserver = new Observer<float>();

    /// <summary>
    /// Fraction of construction done, from 0 to 1. For example, BuildTime 4 and buildTimer 1 give
    /// 0.25. It is 1 when BuildTime is zero or negative, or once the timer has reached BuildTime,
    /// so buildings with no build time count as finished.
    /// </summary>
    public float RelativeBuildProgress
    {
        get
        {
            float result = 1f;
            if (BuildTime > 0f && buildTimer < BuildTime) {
                result = buildTimer / BuildTime;
            }
            return result;
        }
    }

    public Observer<float> ProgressChangedObserver
    {
        get
        {
            return progressChangedObserver;
        }
    }

    /// <summary>
    /// Typed view of the base `components` field. The `as` cast gives null if that field holds some
    /// other container type.
    /// </summary>
    protected BuildingComponentContainer BuildingComponents
    {
        get
        {
            return components as BuildingComponentContainer;
        }
        set
        {
            components = value;
        }
    }

    /// <summary>
    /// Every building starts in reserve here until ExtractedFromReserve is called.
    /// </summary>
    public override void PreInit()
    {
        base.PreInit();
        BuildingComponents = new BuildingComponentContainer(this);
        inReserve = true;
    }

    protected override void CommonInit()
    {
        // The configurator is looked up by its serialized name before base.CommonInit runs. If the
        // lookup fails or returns another type, the cast gives null and SetParams leaves the stats
        // unchanged.
        buildingConfigurator = GlobalControllers.Instance.ConfiguratorController
            .GetConfigurator(buildingConfiguratorName) as DamageableObjectConfigurator;
        base.CommonInit();
        IsAffectedByFogOfWar = true;
        SetParams(buildingConfigurator);
        controlTower = null;
        fittingMode = false;
        fittingObstacles = 0;

        // Subclasses set the suppress flags before this method runs to skip creating the
        // indicators. The indicators must exist before the InitWithBuilding and InitWithUnit calls
        // below.
        if (!supressHealthIndicator) {
            CreateHealthIndicator();
        }

        if (!supressProgressIndicator) {
            CreateProgressIndicator();
        }

        // The container is rebuilt only if PreInit did not create it and the object has not been
        // initialized yet.
        if (BuildingComponents == null && !initialized) {
            BuildingComponents = new BuildingComponentContainer(this);
        }

        if (BuildingComponents.buildingGFXSwitcher) {
            BuildingComponents.buildingGFXSwitcher.Init(BuildingComponents);
        }

        if (BuildingComponents.progressIndicator != null) {
            BuildingComponents.progressIndicator.InitWithBuilding(this);
        }
        if (BuildingComponents.healthIndicator != null) {
            BuildingComponents.healthIndicatorObj.InitWithUnit(this);
        }

        // These components are cached so that PrepareFitting and StartBuilding can turn obstacle
        // avoidance off and on during placement.
        navMeshObstacle = GetComponent<UnityEngine.NavMeshObstacle>();
        navMeshtoRvoHelper = GetComponent<NavMeshToRVOObstacleHelper>();

        if (BuildingComponents.selectorTf != null) {
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.selector, false);
        }

        CreateTargetIndicator();
    }

    public void ResetParams()
    {
        SetParams(buildingConfigurator);
    }

    /// <summary>
    /// Sets both maximum and current health, so the building returns to full health. A null
    /// configurator leaves every stat as it was.
    /// </summary>
    public void SetParams(DamageableObjectConfigurator conf)
    {
        if (conf != null) {
            maxHealth = health = conf.MaxHealth;
            armor = conf.Armor;
            armorType = conf.ArmorType;
            bounty = conf.Bounty;
            scoresForKill = conf.ScoresForKill;
            targetPriority = conf.TargetPriority;
        }
    }

    /// <summary>
    /// FreedomMode is recalculated every fixed tick, so a change of owner or of the owner's mode
    /// takes effect on the next tick. A null owner gives false.
    /// </summary>
    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        Player player = GetOwner();
        FreedomMode = player != null && player.IsFreedomPlayer();
    }

    public override void ApplyOwner()
    {
        base.ApplyOwner();
        Player player = GetOwner();
        FreedomMode = player != null && player.IsFreedomPlayer();
        if (player != null) {
            // Materials are chosen per player and per building type. If no model material is
            // found, the current materials stay.
            Material material = player.GetMaterialByBuildingId(buildType);
            Material aimSelectionMaterial = player.GetAimSelectionMaterialByBuildingId(buildType);

            if (material) {
                SetModelMaterial(material);
                SetAimSelectionMaterial(material, aimSelectionMaterial);
            }
        }
        // Damage visuals scale with missing health. For example, health 30 of maxHealth 120 gives
        // 0.75.
        SetDamageVisibleProgress(1f - health / maxHealth);
    }

    /// <summary>
    /// A non-selective building can still be deselected. With shared ownership, the initiating
    /// player's selection changes, and the owner's selection changes only when there is no
    /// initiator.
    /// </summary>
    public override void SelectUnit(bool selected, Player initiator = null, bool force_select = false)
    {
        if (Selective || selected == false) {
            if (IsSharedOwnership()) {
                if (initiator != null) {
                    initiator.SelectSGO(this, selected);
                }
                else {
                    GetOwner().SelectSGO(this, selected);
                }
            }
            else {
                GetOwner().SelectSGO(this, selected);
            }
        }
    }

    public virtual void InGameActivation()
    {
    }

    public override void DoSelectUnit(bool selected)
    {
        base.DoSelectUnit(selected);
        if (BuildingComponents.selectorTf != null) {
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.selector, selected);
        }
    }

    /// <summary>
    /// The building is removed from the buildings controller before dying finishes.
    /// </summary>
    protected override void PrepareToDie()
    {
        base.PrepareToDie();
        BattleControllers.GetBuildingsController().DestroyBuilding(this);
        FinishDying();
    }

    public virtual void ShowDestroyAnimation()
    {
        // Swaps the intact model for the destroyed model, with both calls filtered by the Unit
        // component. This happens only when a destroyed model transform exists.
        if (BuildingComponents.gfxDestroyedTf) {
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.gfx, false, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.gfxDestroyed, true, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));
        }

        foreach (ParticleSystem ps in BuildingComponents.damagedFxPS) {
            ps.Play();
        }

        foreach (ParticleSystem ps in BuildingComponents.deathExplosionPS) {
            ps.Play();
        }
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);

        // When the building is shown again, the cached selection, progress-bar and
        // health-indicator states are reapplied, and whichever model does not match the alive
        // state is hidden.
        if (visible) {
            if (BuildingComponents.gfxDestroyed != null) {
                if (IsAlive()) {
                    GameObjectUtils.SetVisibleRecursively(BuildingComponents.gfxDestroyed, false, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));
                }
                else {
                    GameObjectUtils.SetVisibleRecursively(BuildingComponents.gfx, false, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));
                }
            }
            DoSelectUnit(isSelected);
            ShowProgressBar(progressVisible);
            ShowHealthIndicator(IsHealthIndicatorNeeded());
            if (BuildingComponents.targetIndicator != null) {
                GameObjectUtils.SetVisibleRecursively(BuildingComponents.targetIndicator, false);
            }
        }

        // The graphics switcher receives both hiding and showing, together with current relative
        // health.
        if (BuildingComponents.buildingGFXSwitcher != null) {
            BuildingComponents.buildingGFXSwitcher.SetVisible(visible, RelativeHealth);
        }
    }

    /// <summary>
    /// Turns the building into a placement preview. It leaves the checksum, hides its indicators,
    /// stops acting as a navigation obstacle and restarts obstacle counting from zero.
    /// </summary>
    public virtual void PrepareFitting()
    {
        IncludeInCheckSum = false;
        ShowHealthIndicator(false);
        ShowProgressBar(false);
        fittingMode = true;
        fittingObstacles = 0;
        if (navMeshObstacle != null) {
            navMeshObstacle.enabled = false;
        }
        if (navMeshtoRvoHelper != null) {
            navMeshtoRvoHelper.enabled = false;
        }
        Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
        if (player != null) {
            player.RecheckGrantedCreationBuild();
        }
    }

    /// <summary>
    /// While fitting, each overlapping building or unit increments the count, and the local
    /// player's build permission is rechecked each time.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (fittingMode) {
            BuildingObject bo = other.gameObject.GetComponent<BuildingObject>();
            Unit u = other.gameObject.GetComponent<Unit>();
            if (bo != null || u != null) {
                fittingObstacles++;
                Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
                if (player != null) {
                    player.RecheckGrantedCreationBuild();
                }
            }
        }
    }

    /// <summary>
    /// Permission is rechecked only when the last obstacle leaves. For example, with two
    /// overlapping units, the count goes from 2 to 1 with no recheck, then to 0 with a recheck.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (fittingMode) {
            BuildingObject bo = other.gameObject.GetComponent<BuildingObject>();
            Unit u = other.gameObject.GetComponent<Unit>();
            if (bo != null || u != null) {
                fittingObstacles--;
                if (fittingObstacles == 0) {
                    Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
                    if (player != null) {
                        player.RecheckGrantedCreationBuild();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only in fitting mode, with no overlapping obstacles, and, if a control tower is
    /// set, within its BuildMaxDistance. For example, a distance of 12 with a limit of 10 fails.
    /// </summary>
    public bool IsCanBuild()
    {
        bool res = false;
        if (fittingMode) {
            bool distanceOk = true;
            if (controlTower != null) {
                Vector3 controlTowerPosition = controlTower.GetSimulationPosition();
                Vector3 objectPosition = GetSimulationPosition();
                float distance = Vector3.Distance(controlTowerPosition, objectPosition);
                if (distance > controlTower.BuildMaxDistance) {
                    distanceOk = false;
                }
            }
            if (fittingObstacles == 0 && distanceOk) {
                res = true;
            }
        }
        return res;
    }

    public override bool IsFitting()
    {
        return fittingMode;
    }

    /// <summary>
    /// Resets the destroyed model and the effects for a fresh map. A building flagged
    /// destroyedOnStart then takes damage equal to its current health.
    /// </summary>
    public virtual void PrepareToMapStart()
    {
        if (BuildingComponents.gfxDestroyedTf) {
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.gfxDestroyed, false, new GameObjectUtils.GameObjectsByComponentFilter(typeof(Unit), true));
        }

        foreach (ParticleSystem ps in BuildingComponents.damagedFxPS) {
            ps.Stop();
        }

        foreach (ParticleSystem ps in BuildingComponents.deathExplosionPS) {
            ps.Stop();
        }
        if (destroyedOnStart) {
            TakeDamage(Health, null, null);
        }
    }

    /// <summary>
    /// Ends placement. The building becomes a navigation obstacle again, and the local player's
    /// available actions are refreshed.
    /// </summary>
    public virtual void StartBuilding()
    {
        fittingMode = false;
        if (navMeshObstacle != null) {
            navMeshObstacle.enabled = true;
        }
        if (navMeshtoRvoHelper != null) {
            navMeshtoRvoHelper.enabled = true;
        }
        RefreshActions();
    }

    /// <summary>
    /// The requested visibility is cached even when no progress object exists, so that SetVisible
    /// can reapply it later.
    /// </summary>
    protected void ShowProgressBar(bool visible)
    {
        progressVisible = visible;
        if (BuildingComponents.progressObject) {
            GameObjectUtils.SetVisibleRecursively(BuildingComponents.progressObject, progressVisible);
        }
    }

    protected void CreateProgressIndicator()
    {
    }

    /// <summary>
    /// Blocking and then allowing selection notifications on the local player makes it refresh its
    /// selection-dependent actions.
    /// </summary>
    protected virtual void RefreshActions()
    {
        Player player = BattleControllers.GetPlayersController().GetLocalPlayer();
        if (player != null) {
            player.BlockSelectionNotify();
            player.AllowSelectionNotify();
        }
    }

    /// <summary>
    /// Anything other than a ControlPointObject is stored as null, and IsCanBuild then applies no
    /// distance limit.
    /// </summary>
    public void SetControlTower(BuildingObject _controlTower)
    {
        controlTower = _controlTower as ControlPointObject;
    }

    public BuildingObject GetControlTower()
    {
        return controlTower;
    }

    public void SetSelectionMarkerMaterial(Material newMaterial)
    {
        if (BuildingComponents.selector != null) {
            GameObjectUtils.SetSharedMaterialRecursively(BuildingComponents.selector, newMaterial);
        }
    }

    public void SetMarkerMaterial(Material _material)
    {
        if (BuildingComponents.minimapMarkerTf != null) {
            GameObjectUtils.SetSharedMaterialRecursively(BuildingComponents.minimapMarker, _material);
        }
    }

    /// <summary>
    /// Loads the capture indicator prefab and parents it to the building. It places the prefab 2
    /// units above the building's bounds height and hides it until needed.
    /// </summary>
    protected void CreateCaptureIndicator()
    {
        UnityEngine.Object go = Resources.Load("capture_indicator");
        GameObject o = Instantiate(go, GetObjectPosition(), GetObjectRotation()) as GameObject;
        o.transform.parent = BuildingComponents.ownTf;
        o.name = "capture_indicator";
        Bounds bounds = BoundsCalculator.GetBounds(components.own);
        o.transform.Translate(0, bounds.size.y + 2, 0, Space.Self);

        BuildingComponents.captureIndicator = o;
        BuildingComponents.captureIndicatorTf = o.transform;

        GameObjectUtils.SetVisibleRecursively(BuildingComponents.captureIndicator, false);
        captureIndicator = BuildingComponents.captureIndicator.GetComponentInChildren<OnUnitTargetIndicator>();
        captureIndicator.Init(true, 0, 255, 0);
    }

    private void ActualizeBuildingGFXContent()
    {
        if (BuildingComponents.buildingGFXSwitcher) {
            BuildingComponents.buildingGFXSwitcher.SetHealth(RelativeHealth);
        }
    }

    /// <summary>
    /// Each health change is forwarded to the graphics switcher as relative health.
    /// </summary>
    protected override void OnChangeHealth()
    {
        base.OnChangeHealth();
        ActualizeBuildingGFXContent();
    }

    public virtual bool IsBuildMode()
    {
        return false;
    }

    /// <summary>
    /// After resurrection, the death explosion effects are stopped.
    /// </summary>
    protected override void Resurect()
    {
        base.Resurect();
        foreach (ParticleSystem ps in components.deathExplosionPS) {
            ps.Stop();
        }
    }

    public virtual bool IsReserveReady()
    {
        return inReserve;
    }
    public virtual void ExtractedFromReserve()
    {
        inReserve = false;
    }
    public virtual void ReturnToReserve()
    {
        inReserve = true;
    }
}
