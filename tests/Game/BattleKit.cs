extern alias game;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Tests.Game.SceneData;
using BC = game::BattleControllers;
using Player = game::Player;

namespace Tests.Game
{
    // What a battle scene, the scenes before it and the package hold: the services that live across scenes, the
    // match, the level's contours and the prefabs BattleControllers.InitSelf instantiates. The battle starts as
    // the game starts it: the scene loads, GameWorld wakes and BattleControllers.Init builds every controller
    // (navigation through the "pathfinder" replacement, the avoidance simulator through the "rvo" one); the frame
    // loop then runs it (GameWorld.FixedUpdate -> BattleControllers.ExternalFixedUpdate).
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
            // The game's shipped data with the match's waves (WavesID "test_level") and unit limits, and the level's navigation contours (ContoursController's
            // layout): a hole from 40 to 60 on x and z, in a domain from 0 to 100.
            Package(apk, Shipped("").Append(("assets/Configs/waves.xml", waves ?? "<root><wave id='test_level'><timeline time='1000' label='later'/></wave><limitations id='default_limitation'/></root>")).ToArray());
            using (var zip = System.IO.Compression.ZipFile.Open(apk, System.IO.Compression.ZipArchiveMode.Update))
            using (var w = new BinaryWriter(zip.CreateEntry("assets/Contours/Battle_Default.contours").Open()))
            {
                w.Write(1); w.Write(4);
                foreach (var (x, z) in new[] { (40f, 40f), (40f, 60f), (60f, 60f), (60f, 40f) }) { w.Write(x); w.Write(0f); w.Write(z); }
                foreach (float f in new[] { 0f, 0f, 100f, 100f }) w.Write(f);
            }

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
            new GameObject("AnalyticsManager").AddComponent<game::AnalyticsManager>();
            // The strings the HUD shows: the help chapter and the cards' names.
            Add<game::TextUtils.LocalizationManager>(new GameObject("Localization"), "localizationFile", new TextAsset("<localizations><sheet name='battle' languages='en'>" +
                string.Concat(new[] { "ID_HELP", "ID_Blackout", "ID_Strike", "ID_Tank" }.Select(id => "<string id='" + id + "' description=''><translation language='en'>" + id + "</translation></string>")) +
                "</sheet></localizations>"));
            var net = new GameObject("NetDialogController");
            game::UIMessageBox Box(string name) { var box = Child(net, name).AddComponent<game::UIMessageBox>(); return Set(box, "backShadow", box.gameObject.AddComponent<UnityEngine.UI.Image>()); }
            net.SetActive(false);
            Set(net.AddComponent<game::NetDialogController>(), ("networkDetect", new game::HCPlatformDependency { p_values = new[] { "false", "false", "false" }.ToList() }),
                ("messageBox", Box("MessageBox")), ("messageBoxGC", Box("MessageBoxGC")));
            net.SetActive(true);
            var holder = new GameObject("HCPlayerProfile");
            holder.SetActive(false);
            holder.AddComponent<game::HCPlayerProfile>().ProfileNameOfComponents =
                new[] { "HCPlayerProfileCompain", "HCPlayerProfileStatistics", "HCPlayerProfileLocalProperties",
                    "HCPlayerProfileTimeEvents", "HCPlayerProfileCards", "HCPlayerProfileMoney", "HCPlayerprofileBooster" }.ToList();
            holder.SetActive(true);
            // The quality data QualityController.Load reads from the package: the shipped profiles and platforms, the
            // "high" profile chosen and applied (it registers the battle's render textures), and material aliases of
            // the kit's own preset.
            var quality = game::Utils.Quality.QualityController.Instance;
            game::Utils.Quality.QualityProfile[] profiles = Shipped("Quality/Profiles").Select(f => JsonUtility.FromJson<game::Utils.Quality.QualityProfile>(f.text)).ToArray();
            Set(quality, "profiles", profiles);
            Set(quality, "platforms", Shipped("Quality/Platforms").Select(f => JsonUtility.FromJson<game::Utils.Quality.PlatformData>(f.text)).ToArray());
            var high = profiles.Single(p => p.id == "high");
            high.material_preset = "kit";
            Set(quality, "savedProfile", high);
            high.Apply();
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
            sequence.levels[0].avaliableMatches = new[] { levelMatch }.ToList();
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
            game::GlobalControllers.Instance.LevelLoadController.PlayerDescriptions = new[] { new game::PlayerDescription { Id = 0 }, new game::PlayerDescription { Id = 1 } };
            Match = game::CampaignsController.Instance.getActiveCampaign().getSelectedLevel().getCurrentMatch();

            // The services above live across scenes, as the savers of the scenes before keep them. What the battle
            // scene holds, built as the scene loads: the level (LevelOptions and GameWorld, whose Awake starts the
            // battle through BattleControllers.Init), the terrain, two spawn points, the camera, the avoidance
            // simulator and the render target.
            foreach (var root in UnityEngine.Object.FindObjectsOfType<GameObject>()) UnityEngine.Object.DontDestroyOnLoad(root.transform.root.gameObject);
            Prefabs();
            Host.RegisterScene("Battle", 2, () =>
            {
                var go = new GameObject("Level");
                Level = go.AddComponent<game::LevelOptions>();
                Level.terrainSurface = Level.airSurface = new GameObject("surface");
                Level.terrainSurface.AddComponent<Collider>();
                Level.terrainVolume = new GameObject("volume");
                Child(Level.terrainVolume, "corner").transform.position = new Vector3(100, 10, 100);
                Level.pointOnRoadMarker = new GameObject("road");
                Level.pointOnRoadMarker.transform.position = new Vector3(5, 0, 5);
                Level.spawnPoints = new[] { new GameObject("spawn0"), new GameObject("spawn1") };
                Level.spawnPoints[1].transform.position = new Vector3(90, 0, 90);
                Level.positionSeedSize = 5;
                Level.phaseCosts = new int[0];
                Level.BuildingCache = new int[(int)game::BuildingType.Count];
                Level.buildingCost = new int[(int)game::BuildingType.Count];
                Level.unitCost = new int[(int)game::UnitType.Count];
                new GameObject("Main Camera").AddComponent<Camera>();
                new GameObject("RVOSimulator").AddComponent<game::RVOSimulator>();
                new GameObject("RenderTarget").AddComponent<RawImage>().gameObject.AddComponent<game::RenderTargetController>();
                scene?.Invoke();
                World = go.AddComponent<game::GameWorld>();
            });
            SceneManager.LoadScene("Battle");
            Host.Frame(0);
            Me = BC.GetPlayersController().GetPlayerById(0);
            Enemy = BC.GetPlayersController().GetPlayerById(1);
        }

        // The prefabs that BattleControllers.InitSelf instantiates, blank but for the components it reads.
        static void Prefabs()
        {
            Prefab("RenderTextures").AddComponent<game::Utils.Quality.RenderTexturesController>();
            var fog = Prefab("FogOfWar");
            var fow = fog.AddComponent<game::FogOfWarControler>();
            fow.fowDimensions = new Vector2(11, 11);
            fow.fowCamera = Child(fog, "fowCamera").AddComponent<Camera>();
            var input = Prefab("InputController");
            input.AddComponent<game::HCInputController>();
            input.AddComponent<MeshFilter>();
            input.AddComponent<game::UnitsSelector>();
            var camera = Prefab("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<game::RTSCameraController>();
            camera.AddComponent<game::RenderResolutionController>();
            var trails = Prefab("TrailController");
            Set(trails.AddComponent<game::TrailController>(), "trailCamera", Child(trails, "camera").AddComponent<Camera>());
            Prefab("MapPointMarker");
            var lighting = Prefab("TerrainLightingSurface");
            lighting.AddComponent<MeshFilter>();
            lighting.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            var minimap = Prefab("minimap");
            Child(minimap, "camera").AddComponent<Camera>().gameObject.AddComponent<game::MinimapCameraController>().layersToPrerender = new LayerMask[0];
            Child(minimap, "MinimapTerrain");
            var frustum = Child(minimap, "MainCameraFrustrum");
            frustum.AddComponent<MeshFilter>();
            frustum.AddComponent<MeshRenderer>();
            frustum.AddComponent<game::MinimapFrustrumProjection>();
            Child(Prefab("Illumination"), "camera").AddComponent<Camera>();
            Hud();
        }

        // The battle HUD: its controller with the dialogs, card panel, card-use effect and help it instantiates,
        // blank but for what their start reads.
        static void Hud()
        {
            var canvas = Prefab("HUDCanvasEx");
            canvas.AddComponent<Canvas>();
            GameObject Rect(GameObject parent, string name) { var go = Child(parent, name); go.AddComponent<RectTransform>(); return go; }
            GameObject Blank(string name) { var go = Kit.Prefab(name); go.AddComponent<RectTransform>(); return go; }
            var card = Kit.CardPrefab().GetComponent<game::HudCardController>();
            var fullCard = Kit.CardPrefab();
            fullCard.AddComponent<game::DragMe>();
            var back = Blank("CardBack");
            Set(back.AddComponent<game::HudCardBackController>(), ("m_unavailableFrame", Child(back, "unavailable")), ("m_availableFrame", Child(back, "available")),
                ("m_unavailableAnimation", Child(back, "unavailableAnimation")), ("m_availableAnimation", Child(back, "availableAnimation")));
            var hud = Rect(canvas, "hud");
            var panel = Set(Rect(hud, "cards").AddComponent<game::HudCardPanelController>(), ("m_cutCardPrefab", card),
                ("m_fullCardPrefab", fullCard.GetComponent<game::HudCardController>()), ("m_fullCardBackPrefab", back.GetComponent<game::HudCardBackController>()));
            var effects = Kit.Prefab("MeshEffects");
            Set(effects.AddComponent<game::MeshEffectsController>(), ("meshEffectPrefab", Kit.Prefab("MeshEffect")), ("cam", effects.AddComponent<Camera>()));
            var use = Blank("UseCardEffect");
            Rect(use, "text").AddComponent<Text>();
            var useEffect = Set(use.AddComponent<game::UseCardEffectsController>(), ("card", card), ("cardPanel", Rect(use, "card").transform),
                ("textPanel", use.transform.Find("text")), ("MeshEffectPanel", Rect(use, "mesh").transform), ("controller", effects.GetComponent<game::MeshEffectsController>()));
            // Help: one chapter of one page, in the normal layout.
            var book = Kit.Prefab("HelpDescriptor");
            book.AddComponent<game::HelpDescriptor>();
            Child(Set(Child(book, "chapter").AddComponent<game::NormalHelpChapter>(), "chapterTitleID", "ID_HELP").gameObject, "page").AddComponent<game::BaseHelpPageDescriptor>();
            var chapterButton = Blank("HelpChapterButton");
            var title = Child(chapterButton, "title");
            title.AddComponent<Text>();
            Set(chapterButton.AddComponent<game::HelpChapterButton>(), "text", title.AddComponent<game::TextUtils.TextLocalization>());
            chapterButton.AddComponent<Image>();
            chapterButton.AddComponent<Button>();
            var help = Blank("Help");
            var layout = Rect(help, "normal").AddComponent<game::HelpChapterLayout>();
            Set(layout, ("curPageText", Rect(help, "page").AddComponent<Text>()), ("PageCountText", Rect(help, "count").AddComponent<Text>()),
                ("prevPageButton", Rect(help, "prev").AddComponent<Button>()), ("nextPageButton", Rect(help, "next").AddComponent<Button>()));
            var helpMenu = Set(help.AddComponent<game::HelpMenu>(), ("helpDescriptorPrefab", book.GetComponent<game::HelpDescriptor>()),
                ("chapterButtonPrefab", chapterButton.GetComponent<game::HelpChapterButton>()), ("chapterButtonsPanel", Rect(help, "chapters").transform),
                ("NormalPagePanel", layout), ("GalleryPagePanel", Rect(help, "gallery").AddComponent<game::HelpChapterLayout>()));
            Set(hud.AddComponent<game::UIHUDController>(), ("cardPanelController", panel), ("cardsEffectController", useEffect), ("helpPrefab", helpMenu),
                ("battleResultDialog", Blank("BattleResult")), ("purchaseTokensDialog", Blank("PurchaseTokens")), ("buyTimeDialog", Blank("BuyTime")),
                ("RateMeDialog", Blank("RateMe")));
        }

        static GameObject Prefab(string path)
        {
            var go = new GameObject(path);
            Host.RegisterResource(path, go);
            return go;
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

        /// <summary>The heavy tank's prefab, as GameOptions names it: the unit of the preset's "tank" configurator
        /// (100 health, speed 5) moved by its avoidance agent (radius 1).</summary>
        public static void HeavyTank()
        {
            var preset = TurretConfig.transform.parent.gameObject;
            var config = Child(preset, "tank").AddComponent<game::UnitConfigurator>();
            Set(config, ("maxHealth", 100f), ("maxSpeed", 5f), ("viewRange", 20f));
            config.ReachableBattleLayers = new[] { game::Attributes.BattleLayer.Land };
            var go = new GameObject("HeavyTank");
            Host.RegisterResource("Units/HeavyTank", go);
            game::GameOptions.GetInstance().heavyTankPrefabName = "Units/HeavyTank";
            var root = Child(go, "Root");
            Child(root, "MainGfx").AddComponent<Animation>();
            Child(Child(root, "WeaponBase"), "Weapon");
            Child(root, "Selector");
            Child(Child(root, "WeaponBase_Dummy"), "Weapon_Dummy");
            Child(go, "WeaponCollider").AddComponent<game::WeaponCollider>();
            go.AddComponent<Collider>();
            go.layer = LayerMask.NameToLayer("Units");
            Set(go.AddComponent<game::RVOAgent>(), ("radius", 1f), ("maxSpeed", 5f), ("surfaceId", "Default"));
            var unit = go.AddComponent<game::HeavyTankUnit>();
            Set(unit, ("configuratorName", "tank"), ("objectEffectsPrefabName", new game::HCString()));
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
            card.cardNameId = "ID_" + go.name;
            card.TargetFocus = focus;
            card.areaEffects = card.objectEffects = new game::CardDescription.EffectDescription[0];
            card.filterScript = go.AddComponent<TFilter>();
            var action = go.AddComponent<TAction>();
            card.actionScript = action;
            return action;
        }
    }
}
