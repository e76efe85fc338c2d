extern alias game;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using BC = game::BattleControllers;
using Player = game::Player;

namespace Tests.Game
{
    // What a battle scene and the package hold, and the controllers BattleControllers.Init builds for them.
    // Init itself cannot run to its end here: it builds the navigation through the native "pathfinder"
    // plugin, and every unit moves through the native "rvo" one, both absent. So the kit builds the
    // controllers the battle rules need the way InitSelf does (own constructors and Init, same order) and
    // puts them where InitSelf would; the rendering, input, HUD and navigation pieces are left out.
    static class BattleKit
    {
        public static game::LevelOptions Level;
        public static game::LevelMatch Match;
        public static game::GameWorld World;
        public static Player Me, Enemy;

        /// <summary>A fresh process with a two-player battle; conditions fills the match's "Game conditions".</summary>
        public static void Start(Action<GameObject> conditions = null)
        {
            Host.Reset();
            string dir = Path.Combine(Path.GetTempPath(), "tests-j", Guid.NewGuid().ToString("N"));
            Host.SetPaths(Path.Combine(dir, "game.apk"), Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));

            // Boot-scene services: the global controllers (found through "Game"), the profile, quality and options.
            new GameObject("Network").AddComponent<game::NetworkController>().transform.SetParent(new GameObject("Game").transform);
            new GameObject("ProductsManager").AddComponent<game::ProductsManager>();
            Host.Frame();
            typeof(game::GlobalControllers).GetField("_self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            game::GlobalControllers.Instance.LoggedToServer = false;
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
            indicator.AddComponent<MeshFilter>();
            indicator.AddComponent<game::OnUnitTargetIndicator>();

            // The campaign with the selected level's match, its conditions under "Game conditions".
            var campaign = new GameObject("campaign");
            Host.RegisterResource("kit/campaign", campaign);
            var sequence = campaign.AddComponent<game::CampaignSequenceDescriptor>();
            var level = new GameObject("level");
            level.transform.SetParent(campaign.transform);
            sequence.levels = new[] { level.AddComponent<game::LevelDescriptor>() }.ToList();
            var match = new GameObject("match");
            match.transform.SetParent(level.transform);
            match.AddComponent<game::LevelMatch>();
            var goals = new GameObject("Game conditions");
            goals.transform.SetParent(match.transform);
            conditions?.Invoke(goals);
            var campaigns = new GameObject("CampaignsController").AddComponent<game::CampaignsController>();
            Set(campaigns, "campaigns", new System.Collections.Generic.List<game::LevelSequenceDescriptor> { sequence });
            campaigns.setActiveCampaign(0);
            Match = campaigns.getActiveCampaign().getSelectedLevel().getCurrentMatch();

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

            // BattleControllers.InitSelf, in its order.
            var bc = new BC();
            typeof(BC).GetField("_self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, bc);
            Set(bc, "sgoRegistry", new game::ComponentByGameObjectRegistry<game::ObvoNexGameObject>());
            game::CheckSumCalculator.Init();
            var cards = new game::GameCardController();
            Set(bc, "gameCardController", cards);
            cards.Init(Level);
            Set(bc, "fixedUpdatesProvider", new game::FixedUpdatesProvider());
            Set(bc, "dynamicMeshController", new game::DynamicMeshController());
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
            game::GlobalControllers.Instance.ConfiguratorController.SetConfiguration(Match.ConfiguretorPreset);
            var players = new game::PlayersController();
            Set(bc, "playersController", players);
            players.Init(Level, 0, new[] { new game::PlayerDescription { Id = 0 }, new game::PlayerDescription { Id = 1 } });
            Me = players.GetPlayerById(0);
            Enemy = players.GetPlayerById(1);
            game::FogOfWarControler.SetColorsArray(Me.GetFogColors());
            var lockStep = new game::LockStepController();
            lockStep.Init();
            Set(bc, "lockStepController", lockStep);
            var goalsController = new game::GameConditionsController();
            Set(bc, "gameConditionsController", goalsController);
            goalsController.Init(Level);
            buildings.Init();
            var end = new game::EndLevelScenarioController();
            Set(bc, "endLevelScenarioController", end);
            end.Init(Match);
            var ended = new game::Observer<bool>();
            Set(bc, "gameEndObserver", ended);
            Set(bc, "gameLoseAlert", new game::Observer());
            ended.Subscribe((game::WeakDelegate<bool>._Delegate)Delegate.CreateDelegate(typeof(game::WeakDelegate<bool>._Delegate), bc, "FinalizeGameSession"));
        }

        /// <summary>A private or serialized field, as the scene file or package would have set it.</summary>
        public static void Set(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
