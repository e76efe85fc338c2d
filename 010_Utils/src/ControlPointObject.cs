/*
 * Runs a capturable control point as a state machine advanced by MyFixedUpdate. A free point goes
 * from Start to Idle. In Idle and during a capture, shooters reported through ProcessCapture are
 * collected, and ProcessCapturers judges and clears that list every tick. The first reporter
 * becomes mainCapturer and its damage fills captureProgress until the capturing player takes the
 * point. Separately, ApplyOwner starts a timed build when a non-freedom owner is applied while the
 * point is Idle. Once the point reaches TowerIdle, it pays control points to its owner and offers
 * building actions. PrepareToDie plays the destroy animation and then returns the point to Idle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlPointObject : BuildingObject
{
    /// <summary>
    /// Capture completes once captureProgress strictly exceeds this value; RelativeCaptureProgress
    /// divides by it, so a progress of 50 reads as 0.5.
    /// </summary>
    protected const float HCONST_MAX_CAPTURE_PROGRESS_VALUE = 100f;

    //Define the possible modes of the tower
    private enum ControlPointMode
    {
        Start = 0,
        Idle,
        BuildTowerProgress,
        CaptureTowerProgress,
        TowerIdle,
        DelayDestroyTower,
        DestroyTower
    }

    //Configuration (BALANCE)
    public float TowerBuildTime;
    public float GenerationSpeed;

    //Build and capture distances
    public float BuildMaxDistance;
    public float CaptureDistance;

    /// <summary>
    /// Seconds spent in BuildTowerProgress; zeroed on entering that state and again when the build
    /// completes.
    /// </summary>
    private float progressBuild = 0;

    //Current Mode of the tower
    private ControlPointMode myState = ControlPointMode.Start;

    /// <summary>
    /// Fractional control points carried between ticks; only whole points are paid out and the
    /// remainder stays here.
    /// </summary>
    private float generatorCounter = 0f;
    private AirBaseObject.LBAirUnitDesc[] AvailableUnits;

    //Instance of the AnimationController of this object
    protected ControlPointAnimationController animationController;
    /// <summary>
    /// Shooters that reported through ProcessCapture since the last tick. ProcessCapturers clears
    /// the list every time it runs, so a capture continues only while the main capturer keeps
    /// reporting each tick.
    /// </summary>
    protected List<ShooterController> capturers;
    /// <summary>
    /// Set when a capture starts from Idle; in this class only UnlockCapturer clears it, and
    /// IsCanCapture requires it to be null.
    /// </summary>
    protected ShooterController mainCapturer;
    protected float captureProgress = 0;

    public float RelativeCaptureProgress
    {
        get
        {
            return captureProgress / HCONST_MAX_CAPTURE_PROGRESS_VALUE;
        }
    }

    /// <summary>
    /// The as-cast yields null when components holds another container type, and MyFixedUpdate then
    /// skips the state machine.
    /// </summary>
    protected ControlPointComponentContainer ControlPointComponents
    {
        get
        {
            return components as ControlPointComponentContainer;
        }
        set
        {
            components = value;
        }
    }


    public override bool IsSharedOwnership()
    {
        return true;
    }

    /// <summary>
    /// The container is created before the animation controller is replaced, because
    /// ReplaceAnimationController hands that container to the new controller.
    /// </summary>
    protected override void CommonInit()
    {
        base.CommonInit();
        FogRevealingObjectConfigurator configurator = buildingConfigurator as FogRevealingObjectConfigurator;
        viewRange = configurator.ViewRange;

        //Empty all references and values to the default
        progressBuild = 0;
        capturers = new List<ShooterController>();

        //Create a all components container
        ControlPointComponents = new ControlPointComponentContainer(this);

        //Set the default AnimationController
        ReplaceAnimationController<ControlPointAnimationController>();
        CreateCaptureIndicator();
    }

    //Replaces the default AnimationController with a new one of a new type
    protected void ReplaceAnimationController<TAnimationType>() where TAnimationType : ControlPointAnimationController , new()
    {
        animationController = new TAnimationType();
        animationController.SetOwner(this);
        animationController.SetComponents(ControlPointComponents);
    }

    public override void MyFixedUpdate()
    {
        base.MyFixedUpdate();
        // Skips the state machine until CommonInit has installed a ControlPointComponentContainer.
        if (ControlPointComponents == null)
            return;

        UpdateSM();
    }

    /// <summary>
    /// Pays only in TowerIdle and never to the freedom player. Example: with GenerationSpeed 3 and
    /// a 0.02 s step, 0.06 is added per tick; after 17 ticks the counter is 1.02, so one point is
    /// paid and 0.02 is carried over.
    /// </summary>
    void UpdateGenerationControlPoints()
    {
        //Return if our tower is not ready for generation
        Player player = GetOwner();

        //Do not generate enemy's control points and while not operational
        if (player == null || player.IsFreedomPlayer() || myState != ControlPointMode.TowerIdle)
            return;

        generatorCounter += Time.deltaTime * GenerationSpeed;
        int earnedPoints = (int) generatorCounter;
        if (earnedPoints > 0)
        {
            player.TakeControlPoints(earnedPoints);
            generatorCounter -= earnedPoints;
        }
    }

    private void UpdateSM()
    {
        // Generation runs before the switch, so it sees the state as it stood at the start of this
        // tick.
        UpdateGenerationControlPoints();

        //Update the behaving of all modes
        switch (myState)
        {
            //Check if the player is ready to build the tower
            case ControlPointMode.Start:
            {
                // Start lasts a single tick.
                SetState(ControlPointMode.Idle);
            }
                break;

            //<= Check if there are capturers shooting to us: then go to the progress, if not nothing
            case ControlPointMode.Idle:
            {
                ProcessCapturers();
            }
                break;

            // Progress mode: animation of capturing
            case ControlPointMode.CaptureTowerProgress:
            {
                ProcessCapturers();
            }
                break;

            //Wait until the build Animation is ready
            case ControlPointMode.BuildTowerProgress:
                {
                    //Wait until progress is executed
                    progressBuild += Time.deltaTime;
                    // The comparison is strictly greater: with TowerBuildTime 5, the build
                    // completes on the first tick whose accumulated time passes 5 s. Because
                    // progressBuild is zeroed before the event below fires, that final event
                    // reports 0 rather than 1.
                    if (progressBuild > TowerBuildTime)
                    {
                        //Complete progress: set the health to max
                        Health = MaxHealth;
                        progressBuild = 0;
                        SetState(ControlPointMode.TowerIdle);
                    }
                    ProgressChangedObserver.RaiseEvent(progressBuild / TowerBuildTime);
                }
                break;

            //When the build animation finalize, set an idle animation if you want (a spin for example)
            case ControlPointMode.TowerIdle:
            {
                //Only when the last build animation has finished
                if (!animationController.IsBuildLastAnim() || animationController.IsBuildControlTowerAnimation())
                    break;

                animationController.PlayIdleControlTower();
            }
            break;

            //Starts the destruction animation
            case ControlPointMode.DelayDestroyTower:
            {
                // This state lasts one tick: it plays the destroy animation and moves straight on.
                ShowDestroyAnimation();
                SetState(ControlPointMode.DestroyTower);
            }
            break;
            
            //Wait until the destruction animation is ready and then set nothing and broadcast the event
            case ControlPointMode.DestroyTower:
            {
                // When the destroy animation stops, the point returns to Idle, where it can be
                // captured again.
                if (!animationController.IsDestroyAnimation())
                {
                    DestroyControlPoint();
                }
            }
                break;
        }
    }


    public override void DoSelectUnit(bool selected)
    {
        base.DoSelectUnit(selected);
    }

    public override void SetVisible(bool visible)
    {
        base.SetVisible(visible);
    }

    protected void ChangeLayer(string LayerName)
    {
        LayerMask layerMask = LayerMask.NameToLayer (LayerName);
        gameObject.layer = layerMask;
    }


    //State functions of the building
    private void SetState(ControlPointMode newState)
    {
        //Apply the settings of the state being entered
        switch (newState)
        {
            //Start the building: not to block..
            case ControlPointMode.Start:
            {
                BattleLayerMask = Attributes.GetMaskByBattleLayer(Attributes.BattleLayer.CaptureLayer);
            }
                break;
            //When the tower is just built (free to be captured for other player)
            case ControlPointMode.Idle:
            {
                BattleLayerMask = Attributes.GetMaskByBattleLayer(Attributes.BattleLayer.CaptureLayer);
                ShowHealthIndicator(false);
                ShowProgressBar(false);
                animationController.PlayIdle();

                SetDamageVisibleProgress(0.0f);

                //Forget the current capturers
                capturers.Clear();
            }
                break;
            //This is the state where the tower is being captured: need visual feedback and capture progress equal to 0
            case ControlPointMode.CaptureTowerProgress:
            {
                ShowHealthIndicator(false);
                ShowProgressBar(true);
                ProgressChangedObserver.RaiseEvent(0f);
                Health = maxHealth;
                //Capture progress at 0: will be incremented every frame
                captureProgress = 0;
                SetDamageVisibleProgress(0.0f);

                // Subscribing here lets UnlockCapturer clear the main capturer when its weapon
                // releases this target.
                if (mainCapturer != null)
                {
                    WeaponController weaponController = mainCapturer.GetOwner();
                    if (weaponController != null)
                    {
                        weaponController.TargetUnlockedObserver.Subscribe(UnlockCapturer);
                    }
                }
            }
                break;
            //Capture completed, progress at 100% from here to Idle
            case ControlPointMode.BuildTowerProgress:
            {
                // The battle mask is None during the build; TowerIdle later switches it to Land,
                // and Start and Idle use CaptureLayer.
                BattleLayerMask = Attributes.GetMaskByBattleLayer(Attributes.BattleLayer.None);
                ShowHealthIndicator(false);
                ShowProgressBar(true);
                Health = maxHealth;
                progressBuild = 0;
                ProgressChangedObserver.RaiseEvent(0f);
                animationController.PlayBuildControlTower();
                SetDamageVisibleProgress(0.0f);
            }
                break;
                //This is the idle state after the whole capture process
            case ControlPointMode.TowerIdle:
            {
                DeactivateCaptureMarker();
                // TowerIdle begins with the build animation, and its tick switches to the idle
                // animation only after that animation ends.
                animationController.PlayBuildControlTower(); 
                BattleLayerMask = Attributes.GetMaskByBattleLayer(Attributes.BattleLayer.Land);
                SetDamageVisibleProgress(0.0f);
                ShowProgressBar(false);
                ShowHealthIndicator(MutableApplicationSettings.Instance.permanentHealth);
                if (AC != null)
                {
                    AC.TriggerEvent(AudioEvent.EventIdle);
                }
            }
                break;
            case ControlPointMode.DelayDestroyTower:
                break;
            case ControlPointMode.DestroyTower:
                {
                    ShowHealthIndicator(false);
                    animationController.PlayDestroyControlTower();
                    BattleLayerMask = Attributes.GetMaskByBattleLayer(Attributes.BattleLayer.None);

                    // The destroy animation is shown here only when a game-conditions controller
                    // exists and has no GCLostHeadBase condition.
                    GameConditionsController currentGCLostHQController = BattleControllers.GetGameConditionsController();
                    if (currentGCLostHQController != null && !currentGCLostHQController.IsConditionExist<GCLostHeadBase>())
                    {
                        ShowDestroyAnimation();
                    }

                }
                break;
        } 
        myState = newState;
        RefreshActions();
    }

    /// <summary>
    /// An uncaptured point (Idle) or one already being torn down (DestroyTower) keeps its state;
    /// every other state enters DestroyTower. Audio is stopped in all cases.
    /// </summary>
    protected override void PrepareToDie()
    {
        base.PrepareToDie();

        //Wait until the animation is finished
        if(myState != ControlPointMode.Idle && myState != ControlPointMode.DestroyTower)
            SetState(ControlPointMode.DestroyTower);

        if (AC != null)
        {
            AC.StopAll();
        }
    }

    //Prepare the base to a new game
    public override void PrepareToMapStart()
    {
        // A freedom-owned point enters Start and reaches Idle on the next tick; any other owner
        // gets a finished tower straight away. With no owner the state is left unchanged.
        base.PrepareToMapStart();

        //Set the state according to the owner
        Player player = GetOwner();
        if (player != null)
        {
            //Freedom tower to be ready to capture
            if (player.IsFreedomPlayer())
            {
                SetState(ControlPointMode.Start);
            }
            //Player tower to be ready for building
            else
            {
                SetState(ControlPointMode.TowerIdle);
            }
        }
    }

    public override void InGameActivation()
    {
        // Only an uncaptured, visible point owned by the freedom player is passed to the local
        // player's CaptureNewBuilding.
        Player player = GetOwner();
        if (myState == ControlPointMode.Idle && player.IsFreedomPlayer() && IsVisible())
        {
            Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
            if (localPlayer != null)
                localPlayer.CaptureNewBuilding(this);
        }
    }

    public override void ApplyOwner()
    {
        // Applying a non-freedom owner while the point is Idle starts the build phase; in any
        // other state the owner changes but the mode does not.
        base.ApplyOwner();

        //The building is owned by a real player: set the build state
        Player player = GetOwner();
        if (!player.IsFreedomPlayer() && myState == ControlPointMode.Idle)
        {
            SetState(ControlPointMode.BuildTowerProgress);
        }
    }

    private void TryBuild(BuildingType buildingType)
    {
        // Asks the owner to place a building of the given type at the container's spawn point when
        // it has one, otherwise at this object's simulation position.
        Player player = GetOwner();
        if (ControlPointComponents.spawnPointTf != null)
        {
            player.GetFittingBuilding(this, ControlPointComponents.spawnPointTf.position, buildingType);
        }
        else
        {
            player.GetFittingBuilding(this, GetSimulationPosition(), buildingType);
        }
    }

    private void TryBuildGroundTurret()
    {
        TryBuild(BuildingType.Turret);
    }

    private void TryBuildAirTurret()
    {
        TryBuild(BuildingType.AirTurret);
    }

    private void TryBuildCombinedTurret()
    {
        TryBuild(BuildingType.CombinedTurret);
    }

    private void TryBuildLandBase()
    {
        TryBuild(BuildingType.LandBase);
    }

    private void TryBuildAirBase()
    {
        TryBuild(BuildingType.AirBase);
    }

    private void TryBuildMineField()
    {
        TryBuild(BuildingType.MineField);
    }

    protected override void RefreshActions()
    {
        // The action list is rebuilt from scratch on every state change, and only TowerIdle offers
        // the six build actions, each bound to a TryBuild wrapper. Idle, BuildTowerProgress and
        // TowerIdle each send the block notification and then the allow notification.
        ExternalActions.RemoveAll();
        switch (myState)
        {
            case ControlPointMode.Idle:
            {
                //Invoke an outside notify for block selection throw event
                Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
                localPlayer.BlockSelectionNotify();
                localPlayer.AllowSelectionNotify();            
            }
            break;

            case ControlPointMode.BuildTowerProgress:
            {
                //Invoke an outside notify for block selection throw event
                Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
                localPlayer.BlockSelectionNotify();
                localPlayer.AllowSelectionNotify(); 
            }
            break;
            
            case ControlPointMode.TowerIdle:
                {
                    this.ExternalActions.AddAction("build mine field", "building ability", TryBuildMineField, true, Action.ActionStatus.Normal);
                    this.ExternalActions.AddAction("build ground turret lvl1", "building ability", TryBuildGroundTurret, true, Action.ActionStatus.Normal);
                    this.ExternalActions.AddAction("build air turret lvl1", "building ability", TryBuildAirTurret, true, Action.ActionStatus.Normal);
                    this.ExternalActions.AddAction("build combined turret lvl1", "building ability", TryBuildCombinedTurret, true, Action.ActionStatus.Normal);
                    this.ExternalActions.AddAction("build land base", "building ability", TryBuildLandBase, true, Action.ActionStatus.Normal);
                    this.ExternalActions.AddAction("build air base", "building ability", TryBuildAirBase, true, Action.ActionStatus.Normal);
                    //Invoke an outside notify for block selection throw event
                    Player localPlayer = BattleControllers.GetPlayersController().GetLocalPlayer();
                    localPlayer.BlockSelectionNotify();
                    localPlayer.AllowSelectionNotify(); 
                }
            break;
        }
    }

    private void ProcessCapturers()
    {
        // Both branches clear capturers at the end, so each tick judges only the reports received
        // since the previous one.
        switch (myState)
        {
            case ControlPointMode.Idle:
            {
                if (capturers.Count >= 1)
                {
                    // The first reporter wins; other shooters reported in the same tick are
                    // discarded.
                    mainCapturer = capturers[0];
                    //Start capture
                    SetState(ControlPointMode.CaptureTowerProgress);
                    
                    ActivateCaptureMarker();
                }
                capturers.Clear();
            }
                break;

            case ControlPointMode.CaptureTowerProgress:
            {
                if (capturers.Contains(mainCapturer))
                {
                    // Example: Damage 50 with a 0.02 s fixed step adds 1 per tick, so with
                    // continuous reporting the capture completes on tick 101, the first where
                    // progress exceeds 100.
                    float captureValue = mainCapturer.Damage * Time.fixedDeltaTime;
                    captureProgress += captureValue;
                    ProgressChangedObserver.RaiseEvent(RelativeCaptureProgress);
                    if(captureProgress > HCONST_MAX_CAPTURE_PROGRESS_VALUE)
                    {
                        // The credited player is found by following mainCapturer to its weapon,
                        // then the weapon's owner, then that owner's player. If any link is null,
                        // no one is credited, but the point still enters TowerIdle.
                        WeaponController weaponController = mainCapturer.GetOwner();
                        if (weaponController != null)
                        {
                            ObvoNexGameObject hcsgo = weaponController.GetOwner();
                            if (hcsgo != null)
                            {
                                Player player = hcsgo.GetOwner();
                                if (player != null)
                                {
                                    player.CaptureNewBuilding(this);
                                }
                            }
                        }
                        SetState(ControlPointMode.TowerIdle);
                    }
                }
                else
                {
                    // Missing the main capturer for a single tick aborts the capture, and entering
                    // Idle resets the capture UI.
                    SetState(ControlPointMode.Idle);
                }
                capturers.Clear();
            }
            break;
        }
    }

    //From HCCapturable
    public override void ProcessCapture(ShooterController shooterController)
    {
        // Reports are kept only in Idle and CaptureTowerProgress; in other states they reach the
        // base method only.
        base.ProcessCapture(shooterController);
        if (myState == ControlPointMode.Idle || myState == ControlPointMode.CaptureTowerProgress)
            capturers.Add(shooterController);
    }

    private void DestroyControlPoint()
    {
        SetState(ControlPointMode.Idle);
    }

    public override void ShowDestroyAnimation()
    {
        base.ShowDestroyAnimation();
    }

    protected virtual void ActivateCaptureMarker()
    {
        // When the chain from mainCapturer resolves to a player, the indicator is tinted with that
        // player's colour; otherwise it is activated without Init.
        if (ControlPointComponents.captureIndicator != null)
        {
            if (mainCapturer != null)
            {
                WeaponController weaponController = mainCapturer.GetOwner();
                if (weaponController != null)
                {
                    ObvoNexGameObject hcsgo = weaponController.GetOwner();
                    if (hcsgo != null)
                    {
                        Player player = hcsgo.GetOwner();
                        if (player != null)
                        {
                            captureIndicator.Init(true,
                                player.PlayerColor.r,
                                player.PlayerColor.g,
                                player.PlayerColor.b);
                        }
                    }
                }
            }
            captureIndicator.ActivateIndicator();
        }        
    }
    
    protected virtual void DeactivateCaptureMarker()
    {
        if (ControlPointComponents.captureIndicator != null)
        {
            captureIndicator.DeactivateIndicator();
        }
    }

    public override float GetCaptureDistance()
    {
        return CaptureDistance;
    }

    public override bool IsCanCapture()
    {
        // A point can be targeted for capture only while it is Idle and no earlier capturer is
        // still assigned.
        bool isCanCapture = ((myState == ControlPointMode.Idle) && (mainCapturer == null));
        return isCanCapture;
    }

    protected void UnlockCapturer(WeaponController wc)
    {
        // Reacts only to the weapon that owns the current main capturer; unlock events from other
        // weapons are ignored.
        if (mainCapturer == null || mainCapturer.GetOwner() != wc)
            return;
        mainCapturer = null;
        DeactivateCaptureMarker();
    }
}
