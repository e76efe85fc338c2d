/*
 * Builds and tears down every per-battle controller as one instance reached through static
 * methods, then drives the battle's per-frame updates and its win or lose ending. Init resets unit
 * ids and assigns _self before InitSelf runs, so the static getters already work while later
 * controllers are set up. InitSelf creates the controllers in a fixed order, and later ones read
 * earlier ones through those getters. ExternalFixedUpdate, ExternalUpdate and ExternalLateUpdate
 * are called from outside; a lock counter pauses the simulation. When the game ends, EndGame
 * starts the end-level scenario, which is given gameEndObserver; raising that observer marks the
 * session finished, and DeInit releases the controllers and clears _self.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utils;
using Utils.Quality;

public class BattleControllers
{
    /// <summary>
    /// The single live instance; it is null before Init and after DeInit, which is what IsInited
    /// checks.
    /// </summary>
    static BattleControllers _self = null;

    RenderTexturesController rtController;
    UnitsController unitsController;
    BuildingsController buildingsController;
    PlayersController playersController;
    FogOfWarControler fowController;
    MinimapCameraController minimapController;
    TerrainController terrainController;
    HCInputController inputController;
    RTSCameraController cameraController;
    ProjectilesController projectilesController;
    UIHUDController hudController;
    TrailController trailController;
    UnitsGroupsController groupsController;
    DecorationController decorationsController;
    GameMaterialController gameMaterialController;
    DamageCalculator damageCalculator;
    LockStepController lockStepController;
    ParticlesController particleController;
    HitMarkersAllocator hitMarkersAllocator;
    DecalsController decalsController;
    IlluminationController illuminationController;
    SelectionAreaController selectionController;
    ParticleSystemController particleSystemController;
    DynamicMeshController dynamicMeshController;
    FixedUpdatesProvider fixedUpdatesProvider;
    RVOSimulator rvoSimulator;
    WorldGranulationController worldGranulationController;
    GameConditionsController gameConditionsController;
    GameCardController gameCardController;
    GameWaveController gameWaveController;
    EndLevelScenarioController endLevelScenarioController;
    ComponentByGameObjectRegistry<ObvoNexGameObject> sgoRegistry;
    CardPakingController cardPackingController;

    /// <summary>
    /// Handed to the end-level scenario in EndGame; because InitSelf subscribes FinalizeGameSession
    /// to it, raising it marks the game as finished.
    /// </summary>
    Observer<bool> gameEndObserver;
    /// <summary>
    /// Raised from ExternalFixedUpdate when the game has ended as a loss, before EndGame is
    /// attempted.
    /// </summary>
    Observer gameLoseAlert;
    /// <summary>
    /// Set only by FinalizeGameSession; once it is true, ExternalFixedUpdate and RecheckGameEnd
    /// stop calling EndGame.
    /// </summary>
    bool isGameEnd;
    /// <summary>
    /// A nesting lock count rather than a flag: each LockGame adds one, each UnlockGame removes
    /// one, and the game counts as unlocked only at zero.
    /// </summary>
    int isGameLocked;

    /// <summary>
    /// True while simulated fixed updates run. Init clears it, and so do the first LockGame and a
    /// tick with simulation disabled; releasing the last lock or a simulated tick sets it again.
    /// </summary>
    public static bool AreUpdatesEnabled { get; private set;}

    public static void Init(LevelOptions levelOptions, int localPlayerId, PlayerDescription[] descriptions = null)
    {
        // ResetUnitsIdsCounter is static and non-public, so it is reached through reflection and
        // invoked with no target and no arguments before any battle object is created.
        MethodInfo mi = typeof(ObvoNexGameObject).GetMethod("ResetUnitsIdsCounter", BindingFlags.Static | BindingFlags.NonPublic);
        mi.Invoke(null, null);

        AreUpdatesEnabled = false;

        // Assigned before InitSelf so that the static getters, such as GetTerrainController and
        // GetPlayersController, return the fields set so far, both inside InitSelf and in other
        // controllers' Init methods.
        _self = new BattleControllers();

        // When the caller passes no descriptions, one test description is built for each level
        // spawn point.
        if (descriptions == null)
        {
            // Create test testDescription 
            descriptions = CreateTestPlayerDescriptions(levelOptions);
        }

        _self.InitSelf(levelOptions, localPlayerId, descriptions);
    }

    void InitSelf(LevelOptions levelOptions, int localPlayerId, PlayerDescription[] descriptions)
    {
        ProcessAnalyticsOnStart();

        sgoRegistry = new ComponentByGameObjectRegistry<ObvoNexGameObject>();
        // CheckSumCalculator is started here and shut down at the end of DeInit.
        CheckSumCalculator.Init();

        gameCardController = new GameCardController();
        gameCardController.Init(levelOptions);

        fixedUpdatesProvider = new FixedUpdatesProvider();

        dynamicMeshController = new DynamicMeshController();

        particleController = new ParticlesController();
        particleController.Init();

        particleSystemController = new ParticleSystemController();
        particleSystemController.Init();

        hitMarkersAllocator = new HitMarkersAllocator();

        damageCalculator = new DamageCalculator();
        damageCalculator.Init();

        GameObject goRTController = Object.Instantiate(Resources.Load("RenderTextures", typeof(GameObject))) as GameObject;
        if (goRTController == null)
            throw new System.NullReferenceException("Unable to instantiate FogOfWar");
        // The two shading textures are looked up by id on the RenderTexturesController instance
        // and stored on the GameWorld singleton, where later systems read them.
        GameWorld.GetInstance().ShadingTexture = RenderTexturesController.Instance.GetById("Fog Of War");
        GameWorld.GetInstance().IlluminationTexture = RenderTexturesController.Instance.GetById("Illumination");
        rtController = goRTController.GetComponent<RenderTexturesController>();

        unitsController = new UnitsController();
        buildingsController = new BuildingsController();

        // At VeryLow, Low and Med terrain quality a simplified terrain is created here. The Unity
        // terrain from levelOptions stays active until the end of InitSelf, which switches it off
        // at the same quality levels.
        switch (QualityController.Instance.GetTerrainQuality())
        {
            case QualityState.VeryLow:
            case QualityState.Low:
            case QualityState.Med:
                SimpleTerrainController.CreateSimpleTerrain();
                break; //подгружается только непосредственно в миссиях, не в глобальном меню, поэтому то же самое тут
        }

        // Built before fog of war, decorations, trails and navigation, all of which take it
        // directly or through GetTerrainController.
        terrainController = new TerrainController(levelOptions.terrainSurface, 
                                levelOptions.terrainVolume,  
                                levelOptions.airSurface,   
                                levelOptions.unityTerrain, 
                                levelOptions.pointOnRoadMarker);

        // ShadingConfigurator should be inited after TerrainController and before FogOfWarController
        DynamicShadingConfgurator.Init();

        TerrainLightingController.Init();

        GameObject goFowController = Object.Instantiate(Resources.Load("FogOfWar", typeof(GameObject))) as GameObject;
        if (goFowController == null)
            throw new System.NullReferenceException("Unable to instantiate FogOfWar");
        GameWorld.GetInstance().PlaceObject(goFowController);
        fowController = goFowController.GetComponent<FogOfWarControler>();
        fowController.Init();

        decalsController = new DecalsController();
        decalsController.Init();

        gameMaterialController = new GameMaterialController();
        gameMaterialController.Init();

        decorationsController = new DecorationController();
        decorationsController.Init();

        projectilesController = new ProjectilesController();

        // ********************* Init TrailController  ***********************
        goFowController = Object.Instantiate(Resources.Load("TrailController")) as GameObject;
        // The goFowController local is reused to hold each prefab instantiated from here on. The
        // trail controller is optional: if the prefab fails to load or has no TrailController,
        // trailController stays null and GetTrailController returns null.
        if (goFowController != null)
        {
            GameWorld.GetInstance().PlaceObject(goFowController);
            trailController = goFowController.GetComponent<TrailController>();
            if (trailController)
            {
                trailController.Init(terrainController);
            }
        }

        selectionController = new SelectionAreaController();
        selectionController.Init();

        // ********************* Init InputController  ***********************
        goFowController = Object.Instantiate(Resources.Load("InputController")) as GameObject;
        if (goFowController == null)
            throw new System.NullReferenceException("Unable to instantiate InputController");
        // Instantiate appends "(Clone)" to the name, so the object is renamed to the plain name.
        goFowController.name = "InputController";
        GameWorld.GetInstance().PlaceObject(goFowController);
        inputController = goFowController.GetComponent<HCInputController>();

        // ********************* Init Main Camera  ***********************
        GameObject goCamera = GameObject.Find("Main Camera");
        // The scene camera is replaced by the "Main Camera" prefab, which keeps the old position
        // and rotation. The scene must contain an object with that name, because the transform
        // access follows Find with no null check.
        Vector3 cameraPos = goCamera.transform.position;
        Quaternion cameraRot = goCamera.transform.rotation;
        Object.Destroy(goCamera);
        goCamera = Object.Instantiate(Resources.Load("Main Camera")) as GameObject;
        GameWorld.GetInstance().PlaceObject(goCamera);
        goCamera.transform.position = cameraPos;
        goCamera.transform.rotation = cameraRot;

        Camera camera = goCamera.GetComponent<Camera>();
        if (camera == null)
            throw new System.NullReferenceException("Main Camera object not found in scene");

        // The UnitsSelector sits on the input controller's object and is initialized before the
        // camera controller receives it.
        UnitsSelector unitsSelector = inputController.GetComponent<UnitsSelector>();
        unitsSelector.Init();

        cameraController = camera.GetComponent<RTSCameraController>();
        cameraController.Init(unitsSelector);

        // Navigation and contours are deinitialized first, which clears any earlier state.
        // Navigation is then set up with a single "Default" point taken from the terrain's road
        // point.
        ZalranexNavigation.Deinit();
        ContoursController.Deinit();
        Dictionary<string, Vector3> pointDict = new Dictionary<string, Vector3>();
        pointDict.Add("Default", GetTerrainController().GetPointOnRoad());
               
        ZalranexNavigation.Instance.Init(pointDict);

        // Taken from whichever RVOSimulator already exists in the scene; every simulated tick of
        // ExternalFixedUpdate calls into it.
        rvoSimulator = Object.FindObjectOfType<RVOSimulator>() as RVOSimulator;;
                
        worldGranulationController = new WorldGranulationController();
        worldGranulationController.Init(levelOptions.positionSeedSize);

        // The preset comes from the current match of the active campaign's selected level; the
        // same match later supplies waves, the end scenario and AI settings.
        GlobalControllers.Instance.ConfiguratorController.SetConfiguration(CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().ConfiguretorPreset);

        playersController = new PlayersController();
        playersController.Init(levelOptions, localPlayerId, descriptions);
        // Fog colors come from the local player, so this call must follow PlayersController.Init.
        FogOfWarControler.SetColorsArray(GetPlayersController().GetLocalPlayer().GetFogColors());
        
        // ********************* Init Terrain point Marker  ***********************
        goFowController = Object.Instantiate(Resources.Load("MapPointMarker")) as GameObject;
        if (goFowController == null)
            throw new System.NullReferenceException("Unable to instantiate MapPointMarker");
        GameWorld.GetInstance().PlaceObject(goFowController);
        // The map point marker instance is handed to the input controller's Init.
        inputController.Init(goFowController);

        // ********************* Init MiniMap  ***********************
        goFowController = Object.Instantiate(Resources.Load("minimap")) as GameObject;
        if (goFowController == null)
            throw new System.NullReferenceException("Unable to instantiate minimap");
        GameWorld.GetInstance().PlaceObject(goFowController);
        minimapController = goFowController.GetComponentInChildren<MinimapCameraController>();
        minimapController.Init(GameWorld.GetInstance().minimapRotateAngle);

        // ********************* Init IlluminationController  ***********************
        illuminationController = new IlluminationController();
        illuminationController.Init();

        // ********************* Init UnitsGroupsController  ***********************
        groupsController = new UnitsGroupsController();
        groupsController.Init();
       
        // The card packer is created only when cards are prerendered; otherwise
        // cardPackingController stays null.
        if (ApplicationSettings.prerenderCards)
        {
            goFowController = Object.Instantiate(Resources.Load("CardPacker")) as GameObject;
            if (goFowController == null)
                throw new System.NullReferenceException("Unable to instantiate CardPacker");
            cardPackingController = goFowController.GetComponent<CardPakingController>();
        }
        
        // ********************* Init HUD  ***********************
        goFowController = Object.Instantiate(Resources.Load("HUDCanvasEx")) as GameObject;
        if (goFowController == null)
            throw new System.NullReferenceException("Unable to instantiate HudGUI");
        goFowController.name = "HudGUI";
        hudController = goFowController.GetComponentInChildren<UIHUDController>() as UIHUDController;
        hudController.Init();

        lockStepController = new LockStepController();
        lockStepController.Init();

        gameConditionsController = new GameConditionsController();
        gameConditionsController.Init(levelOptions);

        // Buildings are initialized this late, after PlayersController, because
        // BuildingsController.Init looks up owners and the freedom player through
        // GetPlayersController.
        buildingsController.Init();

        gameWaveController = new GameWaveController();
        gameWaveController.Init(CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().WavesID, CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().WaveLimitationID);

        endLevelScenarioController = new EndLevelScenarioController();
        endLevelScenarioController.Init(CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch());
        
        // ********************* Init AI  ***********************
        HCString ai = CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch().AISettings;
        // AISettings holds a Resources path; a null or empty value spawns no AI prefab.
        if (ai != null && ai.ToString().Length != 0)
        {
            GameObject aiRootObject = Object.Instantiate(Resources.Load(ai.ToString(), typeof(GameObject))) as GameObject;
            aiRootObject.name = "AIRoot";
        }

        // The scene is searched after the optional AI prefab is spawned, so the AIManager may come
        // from that prefab or may already be in the scene.
        AIManager manager = Object.FindObjectOfType<AIManager>() as AIManager;
        if (manager != null)
        {
            manager.Init();
        }

        gameEndObserver = new Observer<bool>();
        gameLoseAlert = new Observer();
        isGameEnd = false;
        isGameLocked = 0;

        if (AchievementManager.DoesInstanceExist())
        {
            AchievementManager.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchBattleBegin);
        }

        // Subscribed once here and unsubscribed first in DeInit.
        gameEndObserver.Subscribe(FinalizeGameSession);

        switch (QualityController.Instance.GetTerrainQuality())
        {
            case QualityState.VeryLow:
            case QualityState.Low:
            case QualityState.Med:
                // Mirrors the earlier quality switch. The Unity terrain is turned off only after
                // everything that takes levelOptions.unityTerrain has been built.
                levelOptions.unityTerrain.gameObject.SetActive(false);
                break; //подгружается только непосредственно в миссиях, не в глобальном меню, поэтому то же самое тут
        }
    }

    public static void DeInit()
    {
        // The game-end handler is removed first. The battle-end achievement and finish analytics
        // are then sent while the controllers still exist.
        _self.gameEndObserver.UnSubscribe(_self.FinalizeGameSession);

        if(AchievementManager.DoesInstanceExist())
        {
            AchievementManager.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchBattleEnd);
        }

        // ProcessAnalyticsOnFinish reads game conditions and the local player, so it runs before
        // those controllers are deinitialized.
        _self.ProcessAnalyticsOnFinish();

        DebugExtension.Log("BattleControllers are destroyed");

        if(_self != null)
        {
            _self.lockStepController.DeInit();
        }

        // deinit HUD
        _self.hudController.DeInit();

        // deinit players
        PlayersController.DeInit();

        _self.endLevelScenarioController.DeInit();
        _self.gameWaveController.DeInit();

        _self.gameConditionsController.DeInit();
        _self.decalsController.Deinit();
        _self.decorationsController.Deinit();
        _self.projectilesController.DeInit();

        _self.particleController.DeInit();
        _self.particleSystemController.DeInit();
        _self.worldGranulationController.DeInit();

        // deinitialize other controllers        

        _self.gameCardController.DeInit();

        // _self is cleared before the static singletons are shut down. From here IsInited returns
        // false, and ExternalUpdate and ExternalLateUpdate do nothing.
        _self = null;
        CheckSumCalculator.Deinit();
        TerrainLightingController.Deinit();
        DynamicShadingConfgurator.Deinit();
        ZalranexNavigation.Deinit();
        ContoursController.Deinit();
    }

    public static bool IsInited()
    {
        return _self != null;
    }

    public static void ExternalFixedUpdate()
    {
        // The whole tick is skipped while locked. Simulated work runs when lockstep simulation is
        // enabled or the client is not logged to the server. The order is pre-fixed updates,
        // lockstep processing, the game condition update, and then either the simulated step or
        // game-end handling.
        if (_self.isGameLocked == 0)
        {
            if (GetLockStepController().IsSimulationEnabled || !GlobalControllers.Instance.LoggedToServer)
            {
                // prefixed update for RVOSimulator
                GetFogOfWarController().CallPreFixedUpdate();
                GetFixedUpdatesProvider().CallPreFixedUpdates();
                _self.rvoSimulator.CallPreFixedUpdate();
            }
            // Lockstep processing runs on every unlocked tick, even when simulation is disabled.
            GetLockStepController().Process();

            //Update game conditions
            GetGameConditionsController().Update(Time.deltaTime);

            // Conditions were updated just above, so an end reached on this tick is handled in the
            // same call.
            if (!GetGameConditionsController().IsGameEnd())
            {
                //Check game situation
                if (GetLockStepController().IsSimulationEnabled || !GlobalControllers.Instance.LoggedToServer)
                {
                    // Simulated step order: fixed update subscribers, the RVO simulator, selection
                    // against the camera, players, fog of war, cards, then waves with the fixed
                    // timestep.
                    AreUpdatesEnabled = true;

                    // update mono behaviours
                    GetFixedUpdatesProvider().CallFixedUpdates();
                    _self.rvoSimulator.CallFixedUpdate();

                    GetSelectionController().UpdateWithCamera(GetCameraController());

                    GetPlayersController().Process();
                    GetFogOfWarController().CallFixedUpdate();

                    GetGameCardController().CallFixedUpdate();

                    GetGameWaveController().Update(Time.fixedDeltaTime);
                }
                else
                {
                    AreUpdatesEnabled = false;
                }

                // camera should be updated anyway
                GetCameraController().CallFixedUpdate();
                if (GetLockStepController().IsSimulationEnabled || !GlobalControllers.Instance.LoggedToServer)
                {
                    GetFixedUpdatesProvider().CallPostFixedUpdates();
                }
            }
            else
            {
                // The end is handled at most once: IsScenarionInProgress blocks it while the
                // scenario runs, and isGameEnd blocks it after the scenario has raised the
                // observer.
                if (!_self.isGameEnd && !GetEndLevelScenarioController().IsScenarionInProgress())
                {
                    if (GetGameConditionsController().IsWinStatus())
                    {
                        _self.EndGame();
                    }
                    else
                    {
                        // The lose alert goes out first, and the lock is checked again because a
                        // subscriber can lock the game during it. While locked, EndGame is skipped
                        // and isGameEnd stays false, so a later unlocked tick raises the alert
                        // again and retries; RecheckGameEnd also retries.
                        _self.gameLoseAlert.RaiseEvent();

                        if (_self.isGameLocked == 0)
                        {
                            _self.EndGame();
                        }
                    }
                }
            }
        }
    }

    public static bool IsLocked()
    {
        return _self.isGameLocked != 0;
    }

    /// <summary>
    /// Example: two LockGame calls give 2; one UnlockGame leaves 1 and updates stay off; the second
    /// brings it to 0 and sets AreUpdatesEnabled.
    /// </summary>
    public static  void LockGame()
    {
        if (_self.isGameLocked == 0)
        {
            AreUpdatesEnabled = false;
        }
        _self.isGameLocked++;
    }

    public static void UnlockGame()
    {
        _self.isGameLocked--;

        if (_self.isGameLocked == 0)
        {
            AreUpdatesEnabled = true;
        }

        // A negative count means more unlocks than locks. IsLocked then keeps returning true, and
        // ExternalFixedUpdate stays skipped until the count returns to zero.
        if (_self.isGameLocked < 0)
        {
            DebugExtension.LogError("Game is overlocked!!!");
        }
    }

    void EndGame()
    {
        // While locked this only logs an error. On a win, the match is recorded as won and kill
        // and win scores are added to the profile; on a loss, the match is recorded as lost. The
        // end scenario then starts with the result and gameEndObserver.
        if (_self.isGameLocked == 0)
        {
            bool winStatus = GetGameConditionsController().IsWinStatus();
            if (winStatus)
            {
                CampaignsController.Instance.getActiveCampaign().WinActiveMatch();

                HCPlayerProfileStatistics stats = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileStatistics>();

                //add player scores for kills
                stats.ScoresForKills += GetPlayersController().GetLocalPlayer().ScoresForKills;
                //add player score for match win
                LevelSequenceDescriptor activeCampaign = CampaignsController.Instance.getActiveCampaign();
                LevelMatch currentMatch = activeCampaign.getSelectedLevel().getCurrentMatch();
                // Example: BaseScoreForMatches 100 and a current match ID of 2 add 100 * 3 = 300;
                // the +1 means match ID 0 still earns the base score.
                stats.ScoresForWins += activeCampaign.BaseScoreForMatches * (currentMatch.ID + 1);
            }
            else
            {
                CampaignsController.Instance.getActiveCampaign().LoseActiveMatch();
            }

            GetEndLevelScenarioController().StartScenario(winStatus, gameEndObserver);
        }
        else
        {
            DebugExtension.LogError("Game is locked!!!");
        }
    }

    void FinalizeGameSession(bool winStatus)
    {
        // The win status argument is not used; only the end flag is set.
        _self.isGameEnd = true;
    }

    public static void RecheckGameEnd()
    {
        // This is the end-branch guard from ExternalFixedUpdate, without the lose alert. It lets a
        // caller retry ending, for example after UnlockGame, and EndGame still refuses while
        // locked.
        if (GetGameConditionsController().IsGameEnd() && !_self.isGameEnd && !GetEndLevelScenarioController().IsScenarionInProgress())
        {
            _self.EndGame();
        }
    }

    public static bool IsGameOver()
    {
        return _self.isGameEnd;
    }

    public static void ExternalUpdate()
    {
        // The end-level scenario updates even while locked. Particle updates, and the navigation
        // debug drawing that runs in the editor only, need the game unlocked.
        if(IsInited())
        {
            if (_self.endLevelScenarioController != null)
            {
                _self.endLevelScenarioController.Update(Time.deltaTime);
            }
            if (_self.isGameLocked == 0)
            {
                _self.particleSystemController.ExternalUpdate();
                if (Application.isEditor)
                {
                    ZalranexNavigation.Instance.DrawDebugInfo();
                }
            }
        }
    }

    public static void ExternalLateUpdate()
    {
        if (IsInited())
        {
            // Runs in LateUpdate, after the frame's other updates, so dynamic meshes use this
            // frame's state.
            BattleControllers.GetDynamicMeshController().UpdateDynamicMeshes();
        }
    }
    public static ParticleSystemController GetPSController()
    {
        return _self.particleSystemController;
    }

    public static BuildingsController GetBuildingsController()
    {
        return _self.buildingsController;
    }

    public static UnitsController GetUnitsController()
    {
        return _self.unitsController;
    }

    public static PlayersController GetPlayersController()
    {
        return _self.playersController;
    }

    public static FogOfWarControler GetFogOfWarController()
    {
        return _self.fowController;
    }

    public static MinimapCameraController GetMinmapController()
    {
        return _self.minimapController;
    }

    public static TerrainController GetTerrainController()
    {
        return _self.terrainController;
    }

    public static HCInputController GetInputController()
    {
        return _self.inputController;
    }

    public static RTSCameraController GetCameraController()
    {
        return _self.cameraController;
    }

    public static ProjectilesController GetProjectilesController()
    {
        return _self.projectilesController;
    }

    public static WorldGranulationController GetWorldGranulationController()
    {
        return _self.worldGranulationController;
    }

    public static ParticlesController GetParticleController()
    {
        // This getter and GetHudController return null when no battle is initialized; most other
        // getters dereference _self directly.
        ParticlesController controller = null;

        if (_self != null && _self.particleController != null)
        {
            controller = _self.particleController;
        }

        return controller;
    }

    public static UIHUDController GetHudController()
    {
        UIHUDController controller = null;
        if (_self != null)
        {
            controller = _self.hudController;
        }

        return controller;
    }

    public static UnitsGroupsController GetGroupsController()
    {
        return _self.groupsController;
    }

    public static LockStepController GetLockStepController()
    {
        return _self.lockStepController;
    }

    public static DecorationController GetDecorationController()
    {
        return _self.decorationsController;
    }

    public static TrailController GetTrailController()
    {
        return _self.trailController;
    }

    public static DamageCalculator GetDamageCalculator()
    {
        return _self.damageCalculator;
    }

    public static HitMarkersAllocator GetHitMarkersAllocator()
    {
        return _self.hitMarkersAllocator;
    }

    public static SelectionAreaController GetSelectionController()
    {
        return _self.selectionController;
    }

    public static DynamicMeshController GetDynamicMeshController()
    {
        return _self.dynamicMeshController;
    }

    public static FixedUpdatesProvider GetFixedUpdatesProvider()
    {
        return _self.fixedUpdatesProvider;
    }
    
    public static GameCardController GetGameCardController()
    {
        return _self.gameCardController;
    }

    public static string CalculateCheckSum()
    {
        // The checksum is built from the fixed update provider's subscribers.
        return GetFixedUpdatesProvider().GetCheckSumForSubscribers();
    }

    public static GameConditionsController GetGameConditionsController()
    {
        return _self.gameConditionsController;
    }

    public static GameWaveController GetGameWaveController()
    {
        return _self.gameWaveController;
    }

    public static EndLevelScenarioController GetEndLevelScenarioController()
    {
        return _self.endLevelScenarioController;
    }

    public static ComponentByGameObjectRegistry<ObvoNexGameObject> GetSimpleGameObjectRegistry()
    {
        return _self.sgoRegistry;
    }

    public static CardPakingController GetCardPackingController()
    {
        return _self.cardPackingController;
    }

    public static Observer<bool> GameEndObserver
    {
        get { return _self.gameEndObserver; }
    }

    public static Observer GameLoseAlert
    {
        get { return _self.gameLoseAlert; }
    }

    //Create testDescription
    static PlayerDescription[] CreateTestPlayerDescriptions(LevelOptions levelOptions)
    {
        // One description is made per spawn point, and its Id equals its index.
        int playersCount = levelOptions.spawnPoints.Length;
        bool hasFreedomPlayer = false;
        var result = new PlayerDescription[playersCount];

        for (int i = 0; i < playersCount; ++i)
        {
            PlayerDescription description = new PlayerDescription(ApplicationSettings.TestUnits);
            description.Id = i;
            string playerName = GameOptions.GetInstance().GetPlayerName(i);
            description.FreedomPlayer = playerName == "neutral_player";
            hasFreedomPlayer |= description.FreedomPlayer;

            Color32 col;

            // Players with these two names take their color from the campaign; all others use the
            // GameOptions color for their index.
            if (playerName == "playerlayer" || playerName == "green_player")
            {
                col = CampaignsController.Instance.GetPlayerColor(playerName);
            }
            else
            {
                col = GameOptions.GetInstance().GetPlayerColor(i);
            }
            
            description.Color.SetRGBA(col.r, col.g, col.b, col.a);

            // With more than two players, each player allies with the one two slots away. For four
            // players, 0 pairs with 2 and 1 with 3. For three, 0 and 2 ally and 1 gets no
            // AlliesIds. For five, player 4 lists 2, while 2 lists only 0.
            if (playersCount > 2)
            {
                if( i>=2)
                {
                    description.AlliesIds = new int[] { i - 2 };
                }
                else  if (i + 2 < playersCount)
                {
                    description.AlliesIds = new int[] { i + 2 };
                }
            }

            result[i] = description;
        }

        return result;
    }

    void ProcessAnalyticsOnStart()
    {
        // Sends the mission start events and snapshots the shop data. It runs first in InitSelf,
        // before any controller exists.
        var analytics = AnalyticsManager.Instance.GetEvent<MissionAnalyticsEvent>();
        analytics.GrabDataAndActivate(MissionAnalyticsEvent.Type.Start);
        
        MissionStartAnalyticsEvent newStart = AnalyticsManager.Instance.GetEvent<MissionStartAnalyticsEvent>();
        newStart.Activate();
        
        var gameShopLead = AnalyticsManager.Instance.GetEvent<GameShopLeadAnalyticsEvent>();
        gameShopLead.GrabData();

        var gameShopLeadPurchase = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopLeadPurchase.GrabData();

        var dayLoginAnFarmAnalytics = AnalyticsManager.Instance.GetEvent<DailyBoosterFarmAnalyticsEvent>();
        dayLoginAnFarmAnalytics.SetState(DailyBoosterFarmAnalyticsEvent.FarmState.BattleStarted);

        var cardsProfile = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileCards>();
        // Example: with cardsInDeck at 8 and 6 cards in the filtered deck, the incomplete-deck
        // event is activated.
        if (cardsProfile.GetFilteredDeck().Count < ApplicationSettings.cardsInDeck)
        {
            var incompleteDeckStartAnalytics = AnalyticsManager.Instance.GetEvent<IncompleteDeckStartAnalyticsEvent>();
            incompleteDeckStartAnalytics.Activate();
        }
    }

    void ProcessAnalyticsOnFinish()
    {
        // Returns early when the analytics manager instance is null, so none of the finish events
        // are sent.
        if(AnalyticsManager.Instance == null)
        {
            DebugExtension.Log("AnalyticsManager уже сдох");
            return;
        }

        var analytics = AnalyticsManager.Instance.GetEvent<MissionAnalyticsEvent>();
        // The mission result uses the game conditions' win status; any outcome other than a win is
        // reported as FailOrRetreat.
        MissionAnalyticsEvent.Type t = GetGameConditionsController().IsWinStatus() ? MissionAnalyticsEvent.Type.Complete : MissionAnalyticsEvent.Type.FailOrRetreat;
        analytics.GrabDataAndActivate(t);
                        
        var gameShopLead = AnalyticsManager.Instance.GetEvent<GameShopLeadAnalyticsEvent>();
        gameShopLead.GrabData();

        var gameShopLeadPurchase = AnalyticsManager.Instance.GetEvent<GameShopLeadPurchaseAnalyticsEvent>();
        gameShopLeadPurchase.GrabData();
        
        var allMissionsComplete = AnalyticsManager.Instance.GetEvent<AllMissionsCompleteAnalyticsEvent>();
        allMissionsComplete.GrabDataAndTryToActivate();
        
        if (GetGameConditionsController().IsWinStatus())
        {
            Player player = GetPlayersController().GetLocalPlayer();
            var appliedCardIds = player.GetAppliedCards();
            var cardWin = AnalyticsManager.Instance.GetEvent<CardWinAnalyticsEvent>();
            // One CardWin event per applied card id, in list order; a repeated id fires again.
            foreach (var cardId in appliedCardIds)
            {
                cardWin.SetDataAndActivate(cardId);
            }
        }
    }
}
