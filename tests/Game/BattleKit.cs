extern alias game;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Tests.Game.SceneData;
using BC = game::BattleControllers;
using Player = game::Player;

namespace Tests.Game
{
    // What a battle scene, the scenes before it and the package hold, and the controllers BattleControllers.Init
    // builds for them. Init itself cannot run to its end here: it builds the navigation through the native
    // "pathfinder" plugin, and every unit moves through the native "rvo" one, both absent. So the kit builds
    // the controllers the battle rules need as InitSelf does (their own constructors and Init, in its order)
    // and puts them in the private fields InitSelf fills; the frame loop then runs the battle as the game
    // does (GameWorld.FixedUpdate -> BattleControllers.ExternalFixedUpdate). Rendering, input and navigation
    // pieces are left out; the levels here hold buildings only, since units cannot be made without "rvo".
    static class BattleKit
    {
        public static game::LevelOptions Level;
        public static game::LevelMatch Match;
        public static game::GameWorld World;
        public static Player Me, Enemy;
        // The configurator preset's "turret" (armed, sees 30, fires 20, 15 a round every 0.5 s), "wall" and
        // "bunker" (a wall of target priority 5 instead of 1); all have 100 health, bounty 15 and kill score 7.
        public static game::ArmedObjectConfigurator TurretConfig;
        public static game::DamageableObjectConfigurator WallConfig;

        /// <summary>A fresh process with a battle of me (player 0) against the enemy (1); conditions fills the
        /// match's "Game conditions", scene places the level's buildings (and may still change the configurators,
        /// level options and resources), waves replaces the package's waves.xml.</summary>
        public static void Start(Action<GameObject> conditions = null, Action scene = null, string waves = null)
        {
            Host.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "tests-j", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string apk = Path.Combine(dir, "game.apk");
            Host.SetPaths(apk, Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
            // The match's waves (WavesID "test_level") and unit limits, as the package holds them.
            Package(apk, ("assets/Configs/waves.xml", waves ?? "<root><wave id='test_level'><timeline time='1000' label='later'/></wave><limitations id='default_limitation'/></root>"));

            // Services of the scenes before the battle: the global controllers (found through "Game"; the network
            // connection stays off, the battles here are offline), the profile, quality, options, waves and
            // campaigns; they start in the frame before the battle scene.
            var network = new GameObject("Network").AddComponent<game::NetworkController>();
            network.enabled = false;
            network.transform.SetParent(new GameObject("Game").transform);
            new GameObject("ProductsManager").AddComponent<game::ProductsManager>();
            new GameObject("MutableApplicationSettings").AddComponent<game::MutableApplicationSettings>();
            new GameObject("Waves").AddComponent<game::WaveController>().configName = new game::HCString { internalString = "waves" };
            new GameObject("SocialNetworksManager").AddComponent<game::SocialNetworksManager>();
            new GameObject("AchievementManager").AddComponent<game::AchievementManager>();
            var holder = new GameObject("HCPlayerProfile");
            holder.SetActive(false);
            holder.AddComponent<game::HCPlayerProfile>().ProfileNameOfComponents =
                new[] { "HCPlayerProfileCompain", "HCPlayerProfileStatistics", "HCPlayerProfileLocalProperties" }.ToList();
            holder.SetActive(true);
            // The quality profile and material aliases QualityController.Load reads from the package.
            var quality = game::Utils.Quality.QualityController.Instance;
            Set(quality, "savedProfile", new game::Utils.Quality.QualityProfile { material_preset = "kit" });
            Set(quality, "aliaces", new[] { new game::Utils.Quality.Aliaces { groups = new[] { new game::Utils.Quality.Aliaces.Group {
                id = "materails", settingParams = new[] { "kit" },
                settings = new[] { new game::Utils.Quality.Aliaces.Setting { id = "paint", values = new[] { "Materials/paint" } } } } } } });
            var options = new GameObject("GameOptions").AddComponent<game::GameOptions>();
            foreach (var f in typeof(game::GameOptions).GetFields().Where(f => f.FieldType == typeof(string) && f.Name.EndsWith("MaterialName")))
                f.SetValue(options, f.Name.Contains("Selection") ? "selection" : "paint");
            foreach (var path in new[] { "Materials/paint", "selection", "MinimapMarkerMaterial" })
                Host.RegisterResource(path, new Material((Shader)null));
            Host.RegisterResource("in_game_hp", new GameObject("hp"));
            var area = new GameObject("AreaEffect");
            Host.RegisterResource("AreaEffects/AreaEffect", area);
            area.AddComponent<game::AreaEffectsParentObject>();
            var indicator = new GameObject("target_indicator");
            Host.RegisterResource("target_indicator", indicator);
            var mark = Child(indicator, "mark");
            mark.AddComponent<Animation>();
            mark.AddComponent<MeshFilter>();
            mark.AddComponent<game::OnUnitTargetIndicator>();

            // The configurator preset the match names ("default").
            var preset = new GameObject("default");
            Host.RegisterResource("ConfiguratorPresets/default", preset);
            preset.AddComponent<game::ConfiguratorPreset>();
            TurretConfig = Child(preset, "turret").AddComponent<game::ArmedObjectConfigurator>();
            WallConfig = Child(preset, "wall").AddComponent<game::DamageableObjectConfigurator>();
            var bunker = Child(preset, "bunker").AddComponent<game::DamageableObjectConfigurator>();
            foreach (var c in new[] { TurretConfig, WallConfig, bunker })
            {
                Set(c, "maxHealth", 100f); Set(c, "armorType", game::Attributes.ArmorType.None);
                Set(c, "bounty", 15); Set(c, "scoresForKill", 7); Set(c, "targetPriority", c == bunker ? 5f : 1f);
            }
            Set(TurretConfig, "viewRange", 30f); Set(TurretConfig, "weaponAngularVelocity", 3600f);
            Set(TurretConfig, "fireRange", 20f); Set(TurretConfig, "attentionRange", 20f);
            Set(TurretConfig, "onShotDamage", 15f); Set(TurretConfig, "delayBetweenRounds", 0.5f);
            TurretConfig.ReachableBattleLayers = new[] { game::Attributes.BattleLayer.Land };

            // The campaign with the selected level's match, its conditions under "Game conditions".
            var campaign = new GameObject("campaign");
            Host.RegisterResource("kit/campaign", campaign);
            var sequence = campaign.AddComponent<game::CampaignSequenceDescriptor>();
            var level = new GameObject("level");
            level.transform.SetParent(campaign.transform);
            sequence.levels = new[] { level.AddComponent<game::LevelDescriptor>() }.ToList();
            var match = new GameObject("match");
            match.transform.SetParent(level.transform);
            var levelMatch = match.AddComponent<game::LevelMatch>();
            Set(levelMatch, "configuretorPreset", "default");
            Set(levelMatch, "wavesID", "test_level");
            Set(levelMatch, "waveLimitationID", "default_limitation");
            Set(levelMatch, "endLevelScenario", "");
            var goals = new GameObject("Game conditions");
            goals.transform.SetParent(match.transform);
            conditions?.Invoke(goals);
            Set(new GameObject("CampaignsController").AddComponent<game::CampaignsController>(), "campaigns",
                new System.Collections.Generic.List<game::LevelSequenceDescriptor> { sequence });
            // Statics of an earlier battle or boot, as a new process has none.
            ResetGameStatics();
            Host.Frame();
            game::GlobalControllers.Instance.LoggedToServer = false;
            Match = game::CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch();

            // The level: GameWorld (its Awake stops at the missing LevelOptions, before BattleControllers.Init),
            // the terrain and two spawn points.
            World = new GameObject("GameWorld").AddComponent<game::GameWorld>();

            Level = new GameObject("Level").AddComponent<game::LevelOptions>();
            Level.terrainSurface = Level.airSurface = new GameObject("surface");
            Level.terrainSurface.AddComponent<Collider>();
            Level.terrainVolume = new GameObject("volume");
            var corner = new GameObject("corner");
            corner.transform.SetParent(Level.terrainVolume.transform);
            corner.transform.position = new Vector3(100, 10, 100);
            Level.pointOnRoadMarker = new GameObject("road");
            Level.spawnPoints = new[] { new GameObject("spawn0"), new GameObject("spawn1") };
            Level.spawnPoints[1].transform.position = new Vector3(90, 0, 90);
            Level.phaseCosts = new int[0];
            Level.BuildingCache = new int[(int)game::BuildingType.Count];
            Level.buildingCost = new int[(int)game::BuildingType.Count];
            Level.unitCost = new int[(int)game::UnitType.Count];

            scene?.Invoke();

            // BattleControllers.Init, in its order.
            typeof(game::ObvoNexGameObject).GetMethod("ResetUnitsIdsCounter", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            var bc = new BC();
            SetStatic(typeof(BC), "_self", bc);
            Set(bc, "sgoRegistry", new game::ComponentByGameObjectRegistry<game::ObvoNexGameObject>());
            game::CheckSumCalculator.Init();
            var cards = new game::GameCardController();
            Set(bc, "gameCardController", cards);
            cards.Init(Level);
            Set(bc, "fixedUpdatesProvider", new game::FixedUpdatesProvider());
            Set(bc, "dynamicMeshController", new game::DynamicMeshController());
            var particlePools = new game::ParticlesController();
            particlePools.Init();
            Set(bc, "particleController", particlePools);
            var particles = new game::ParticleSystemController();
            particles.Init();
            Set(bc, "particleSystemController", particles);
            Set(bc, "hitMarkersAllocator", new game::HitMarkersAllocator());
            var damage = new game::DamageCalculator();
            damage.Init();
            Set(bc, "damageCalculator", damage);
            Set(bc, "unitsController", new game::UnitsController());
            var buildings = new game::BuildingsController();
            Set(bc, "buildingsController", buildings);
            Set(bc, "terrainController", new game::TerrainController(Level.terrainSurface, Level.terrainVolume, Level.airSurface, null, Level.pointOnRoadMarker));
            game::DynamicShadingConfgurator.Init();
            var fog = new GameObject("FogOfWar");
            fog.SetActive(false);
            var fow = fog.AddComponent<game::FogOfWarControler>();
            fow.fowDimensions = new Vector2(11, 11);
            fow.fowCamera = new GameObject("fowCamera").AddComponent<Camera>();
            fog.SetActive(true);
            World.PlaceObject(fog);
            Set(bc, "fowController", fow);
            fow.Init();
            var decals = new game::DecalsController();
            decals.Init();
            Set(bc, "decalsController", decals);
            var decorations = new game::DecorationController();
            decorations.Init();
            Set(bc, "decorationsController", decorations);
            Set(bc, "projectilesController", new game::ProjectilesController());
            var selection = new game::SelectionAreaController();
            selection.Init();
            Set(bc, "selectionController", selection);
            // The camera and the avoidance simulator stay inactive: the first reads input each frame, the second
            // starts the native "rvo" simulator. An empty obstacle set counts as already handed to the simulator.
            var camera = new GameObject("Main Camera");
            camera.SetActive(false);
            camera.AddComponent<Camera>();
            var cameraController = camera.AddComponent<game::RTSCameraController>();
            cameraController.Init(null);
            Set(bc, "cameraController", cameraController);
            var rvo = new GameObject("RVOSimulator");
            rvo.SetActive(false);
            Set(bc, "rvoSimulator", rvo.AddComponent<game::RVOSimulator>());
            Set(game::RVOObstacleManager.Instance, "areStaticObstaclesDirty", false);
            Set(game::RVOObstacleManager.Instance, "areDynamicObstaclesDirty", false);
            game::GlobalControllers.Instance.ConfiguratorController.SetConfiguration(Match.ConfiguretorPreset);
            Set(bc, "worldGranulationController", new game::WorldGranulationController());
            var players = new game::PlayersController();
            Set(bc, "playersController", players);
            players.Init(Level, 0, new[] { new game::PlayerDescription { Id = 0 }, new game::PlayerDescription { Id = 1 } });
            Me = players.GetPlayerById(0);
            Enemy = players.GetPlayerById(1);
            game::FogOfWarControler.SetColorsArray(Me.GetFogColors());
            // The HUD prefab stays inactive and uninitialised (it is all rendering).
            var hud = new GameObject("HudGUI");
            hud.SetActive(false);
            Set(bc, "hudController", hud.AddComponent<game::UIHUDController>());
            var lockStep = new game::LockStepController();
            lockStep.Init();
            Set(bc, "lockStepController", lockStep);
            var goalsController = new game::GameConditionsController();
            Set(bc, "gameConditionsController", goalsController);
            goalsController.Init(Level);
            buildings.Init();
            var wavesController = new game::GameWaveController();
            Set(bc, "gameWaveController", wavesController);
            wavesController.Init(Match.WavesID, Match.WaveLimitationID);
            var end = new game::EndLevelScenarioController();
            Set(bc, "endLevelScenarioController", end);
            end.Init(Match);
            // The AI prefab the match names, found and started as InitSelf does.
            if (!string.IsNullOrEmpty(Match.AISettings?.ToString()))
                UnityEngine.Object.Instantiate(Resources.Load(Match.AISettings.ToString(), typeof(GameObject))).name = "AIRoot";
            UnityEngine.Object.FindObjectOfType<game::AIManager>()?.Init();
            var ended = new game::Observer<bool>();
            Set(bc, "gameEndObserver", ended);
            Set(bc, "gameLoseAlert", new game::Observer());
            ended.Subscribe((game::WeakDelegate<bool>._Delegate)Delegate.CreateDelegate(typeof(game::WeakDelegate<bool>._Delegate), bc, "FinalizeGameSession"));
        }

        /// <summary>A level building of player owner (0 me, 1 the enemy, 4 neutral) at position, of the
        /// preset's configurator named (by default "turret" for a turret, else "wall"); placed before the battle
        /// starts.</summary>
        public static T Building<T>(int owner, Vector3 position, string configurator = null) where T : game::BuildingObject
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.position = position;
            var root = Child(go, "Root");
            Child(root, "MainGfx").AddComponent<Animation>();
            Child(Child(root, "WeaponBase_ground"), "Weapon_ground");
            Child(Child(root, "WeaponBase_ground_Dummy"), "Weapon_ground_Dummy");
            Child(go, "WeaponCollider_ground").AddComponent<game::WeaponCollider>();
            go.AddComponent<Collider>();
            go.layer = LayerMask.NameToLayer("Units");
            var b = go.AddComponent<T>();
            Set(b, "objectEffectsPrefabName", new game::HCString());
            bool armed = b is game::TurretBuildingObject;
            Set(b, "buildingConfiguratorName", configurator ?? (armed ? "turret" : "wall"));
            b.buildType = armed ? game::BuildingType.Turret : game::BuildingType.LandBase;
            b.Player = (game::StaticGameObject.PlayerID)owner;
            go.SetActive(true);
            return b;
        }

        /// <summary>Battle time through the frame loop, one fixed step a frame.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / 0.02f); i++) Host.Frame(0.02f);
        }

        /// <summary>A card of the given cost on go (its id is go's name), aimed as focus says, whose filter
        /// picks the objects its action script acts on.</summary>
        public static TAction Card<TFilter, TAction>(GameObject go, int cost, game::CardDescription.Focus focus = game::CardDescription.Focus.Auto)
            where TFilter : game::BaseFilterScript where TAction : game::BaseActionScript
        {
            var card = go.AddComponent<game::CardDescription>();
            card.cost = cost;
            card.TargetFocus = focus;
            card.areaEffects = card.objectEffects = new game::CardDescription.EffectDescription[0];
            card.filterScript = go.AddComponent<TFilter>();
            var action = go.AddComponent<TAction>();
            card.actionScript = action;
            return action;
        }
    }
}
