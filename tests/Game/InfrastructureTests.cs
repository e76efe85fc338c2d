extern alias game;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Login;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using EventManager = game::EventManager;
using GlobalEvents = game::GlobalEvents;
using MessageBox = game::UIMessageBox;
using Sdk = game::HCSDKWrapper;
using SocialNetwork = game::SocialNetwork;

namespace Tests.Game
{
    // Boot, navigation and infrastructure, and the rules that live there.
    public class InfrastructureTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "tests-a", Guid.NewGuid().ToString("N"));
        readonly List<(GlobalEvents e, object param)> seen = new List<(GlobalEvents, object)>();
        GlobalEvents watched;

        public InfrastructureTests()
        {
            Host.Reset();
            Host.SetPaths(Path.Combine(dir, "game.apk"), Path.Combine(dir, "persistent"), Path.Combine(dir, "StreamingAssets"));
            ResetGameStatics();
        }

        public void Dispose()
        {
            EventManager.Unsubsribe(watched, Seen);
            game::RemoteConfigurationCore.Deinit();
            ForgetSdk();
            Host.Reset();
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        void Watch(GlobalEvents e) { watched = e; EventManager.Subsribe(e, Seen); }
        void Seen(object param) { seen.Add((watched, param)); }

        static game::TextUtils.TextLocalization Label(GameObject parent)
        {
            var go = Child(parent, "Label");
            go.AddComponent<Text>();
            return go.AddComponent<game::TextUtils.TextLocalization>();
        }

        static MessageBox NewMessageBox(string name, GameObject parent = null)
        {
            var box = Child(parent, name);
            GameObject Button(string n) { var b = Child(box, n); Label(b); return b; }
            return Add<MessageBox>(box, "textField", Label(box), "tokenMngr", box.AddComponent<game::TextUtils.TextTokenManager>(),
                "okButton", Button("Ok"), "cancelButton", Button("Cancel"), "yesButton", Button("Yes"), "noButton", Button("No"),
                "backShadow", box.AddComponent<Image>());
        }

        // The Game scene's objects (kept across loads as Game.Start keeps them; the NetworkController is off until a
        // test switches it on), the boot scene's product list, and GlobalControllers built on them. GlobalControllers
        // is a process-wide singleton bound to the first Game scene, so each test starts it afresh.
        static game::GlobalControllers NewGlobals()
        {
            var root = new GameObject("Game");
            root.AddComponent<game::NetworkController>().enabled = false;
            var ui = new GameObject("PersistentUICanvas") { tag = "PersistentGameObject" };
            NewMessageBox("UIMessageBox", ui);
            var wait = Child(ui, "UIWaitScreen");
            Add<game::UIWaitScreen>(wait, "m_labelObject", Label(wait).gameObject);
            Add<game::TextUtils.LocalizationManager>(new GameObject("Localization"), "localizationFile", ShippedLocalization());
            UnityEngine.Object.DontDestroyOnLoad(root);
            UnityEngine.Object.DontDestroyOnLoad(ui);
            new GameObject("Products").AddComponent<game::ProductsManager>();
            Host.Frame();
            SetStatic(typeof(game::GlobalControllers), "_self", null);
            return game::GlobalControllers.Instance;
        }

        // The boot scene's reachability watchdog: detection per the Android slot of its platform setting.
        static game::NetDialogController NewNetDialog(bool detect, float pingTimeout = 5000)
        {
            var go = new GameObject("NetDialog");
            var setting = new game::HCPlatformDependency { p_values = new List<string> { "", "", detect ? "true" : "false" } };
            return Add<game::NetDialogController>(go, "networkDetect", setting, "messageBox", NewMessageBox("NoInternet", go),
                "messageBoxGC", NewMessageBox("NoGameCenter", go), "noInternetConnectionMessage", "ID_NO_INTERNET",
                "noGameCenterMessage", "ID_NO_GAMECENTER", "pingTimeout", pingTimeout);
        }

        // The ping service (its Awake starts the ping plugin) with no per-platform host, so it pings the fallback.
        static void NewPing()
        {
            var none = Array.CreateInstance(Field(typeof(game::Utils.PingController), "data").FieldType.GetElementType(), 0);
            Add<game::Utils.PingController>(new GameObject("Ping"), "fallbackURL", "localhost", "data", none);
        }

        static game::HCPlayerProfile NewProfile()
        {
            return Add<game::HCPlayerProfile>(new GameObject("HCPlayerProfile"), "ProfileNameOfComponents",
                new List<string> { "HCPlayerProfileLocalProperties", "HCPlayerProfileGameOptions" });
        }

        // The publisher SDK wrapper beside the profile and the watchdog, after the frames its start-up takes.
        static Sdk NewSdk()
        {
            NewProfile();
            NewNetDialog(detect: false);
            var sdk = new GameObject("HCSDK").AddComponent<Sdk>();
            Host.RunFrames(15);
            return sdk;
        }

        // The wrapper's static handle outlives its scene: it would refuse the next wrapper and report the old one ready.
        static void ForgetSdk() { SetStatic(typeof(Sdk), "instance", null); }

        // Resources/ConfiguratorPresets/Desert: a tank (health 100, bounty 5) and a turret.
        static void NewPreset()
        {
            var preset = new GameObject("Desert");
            Host.RegisterResource("ConfiguratorPresets/Desert", preset);
            preset.AddComponent<game::ConfiguratorPreset>();
            Add<game::UnitConfigurator>(Child(preset, "tank"), "maxHealth", 100f, "bounty", 5);
            Add<game::DamageableObjectConfigurator>(Child(preset, "turret"), "maxHealth", 400f);
        }

        static void LoadConfiguration(string objects)
        {
            var core = game::RemoteConfigurationCore.Instance;
            core.Clear();
            core.LoadFromArrays(new List<byte[]> { System.Text.Encoding.UTF8.GetBytes(
                "<RemoteConfiguration><ObjectsConfigurators>" + objects + "</ObjectsConfigurators></RemoteConfiguration>") });
        }

        static void Until(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                Host.Frame();
                Thread.Sleep(1);
            }
        }

        public class StartProbe : game::BaseScene { public int loads; public override void MyLoadScene() { loads++; } }

        // A tutorial action loads a scene through the loading screen, which starts the scene's start
        // object, and the main menu opens the window its parameter names.
        [Fact]
        public void SceneLoadGoesThroughTheLoadingScreen()
        {
            var globals = NewGlobals();
            var waitScreen = GameObject.Find("UIWaitScreen");
            StartProbe probe = null;
            Host.RegisterScene("LoadingScreen", 1, () => new GameObject("Loading").AddComponent<game::LoadingScreen>());
            Host.RegisterScene("MainScreen", 2, () =>
            {
                var menu = new GameObject("MainMenu");
                menu.AddComponent<game::UIMainMenuController>();
                probe = menu.AddComponent<StartProbe>();
            });
            Watch(GlobalEvents.UIShowDeckEditor);
            var action = Add<game::TActionLoadScene>(new GameObject("Tutorial"),
                "sceneName", "MainScreen", "mainObjectName", "MainMenu", "parameters", "OpenDeckEditor;Tank01");
            globals.PersistentGUIController.ShowWaitScreen("ID_LOADING");

            action.Execute();
            Host.RunFrames(5);

            Assert.Equal("MainScreen", SceneManager.GetActiveScene().name);
            Assert.Equal(1, probe.loads);
            Assert.Null(GameObject.Find("Loading"));
            Assert.False(waitScreen.activeSelf);
            var (e, param) = Assert.Single(seen);
            Assert.Equal(GlobalEvents.UIShowDeckEditor, e);
            Assert.Equal(new[] { "OpenDeckEditor", "Tank01" }, (string[])param);
        }

        // A screen-loading listener adds the event's value to its scene parameter, but not a sender object.
        [Fact]
        public void ScreenEventAddsItsValueToTheSceneParameters()
        {
            var loader = NewGlobals().LevelLoadController;
            Add<game::UIShowScreenOnEvent>(new GameObject("ToDeck"), "m_eventToTrack", GlobalEvents.UIShowDeckEditor, "m_loadScene", true,
                "m_sceneName", "MainScreen", "m_loadSceneParam", "OpenDeckEditor", "acceptAdditionalParams", true);

            EventManager.SendEvent(GlobalEvents.UIShowDeckEditor, "Tank01");
            Assert.Equal("MainScreen", loader.SceneName);
            Assert.Equal("OpenDeckEditor;Tank01", loader.Parameters);

            EventManager.SendEvent(GlobalEvents.UIShowDeckEditor, new GameObject("button"));
            Assert.Equal("OpenDeckEditor", loader.Parameters);
        }

        // A listener of the game reacts to an EventManager event, and no longer once it has unsubscribed.
        [Fact]
        public void ListenerStopsReactingAfterItUnsubscribes()
        {
            var window = new GameObject("ShopWindow");
            var listener = Add<game::UIShowScreenOnEvent>(window, "m_eventToTrack", GlobalEvents.UIShowShop);
            window.SetActive(false);

            EventManager.SendEvent(GlobalEvents.UIShowShop);
            Assert.True(window.activeSelf);

            window.SetActive(false);
            UnityEngine.Object.DestroyImmediate(listener);
            EventManager.SendEvent(GlobalEvents.UIShowShop);
            Assert.False(window.activeSelf);
        }

        // The persistent message box shows the buttons asked for and reports the pressed one once.
        [Fact]
        public void MessageBoxShowsTheAskedButtonsAndReportsThePressedOne()
        {
            var gui = NewGlobals().PersistentGUIController;
            var box = GameObject.Find("PersistentUICanvas").transform.Find("UIMessageBox").GetComponent<MessageBox>();
            Assert.False(box.IsBoxVisible());

            gui.ShowMessageBox("ID_QUIT", MessageBox.BtnYes | MessageBox.BtnNo, b => pressed.Add(b));

            Assert.True(box.IsBoxVisible());
            Assert.Equal("ID_QUIT", box.Label);
            Assert.Equal(new[] { false, false, true, true }, new[] { "Ok", "Cancel", "Yes", "No" }.Select(n => box.transform.Find(n).gameObject.activeSelf));
            box.OnClick(MessageBox.BtnNo);
            box.OnClick(MessageBox.BtnNo);
            Assert.Equal(new[] { MessageBox.BtnNo }, pressed);
            Assert.False(box.IsBoxVisible());
        }
        readonly List<int> pressed = new List<int>();

        // The wait screen shows its text until a starting scene hides it.
        [Fact]
        public void WaitScreenShowsItsTextUntilTheNextSceneStarts()
        {
            var gui = NewGlobals().PersistentGUIController;
            var wait = GameObject.Find("UIWaitScreen");
            gui.ShowWaitScreen("ID_STARTING");
            Assert.True(wait.activeSelf);
            Assert.Equal("ID_STARTING", wait.GetComponentInChildren<game::TextUtils.TextLocalization>().TextID);

            new GameObject("Scene").AddComponent<game::HideWaitScreenOnStart>();
            Host.Frame();
            Assert.False(wait.activeSelf);
        }

        // Blocks are counted per channel; a control comes back only when each block is lifted.
        [Fact]
        public void BlockedControlReturnsOnlyWhenEveryBlockIsLifted()
        {
            var go = new GameObject("DeckButton");
            var button = go.AddComponent<Button>();
            Add<game::UIBlocker>(go, "blockers", new[] { game::UIBlocker.HCBlockChannel.tutorial });
            var blockers = game::UIBlockerManager.Instance;

            blockers.Unblock(game::UIBlocker.HCBlockChannel.tutorial); // a lift with no block, as a tutorial link makes
            Assert.True(button.interactable);
            blockers.Block(game::UIBlocker.HCBlockChannel.tutorial);
            blockers.Block(game::UIBlocker.HCBlockChannel.tutorial);
            blockers.Unblock(game::UIBlocker.HCBlockChannel.tutorial);
            Assert.False(button.interactable);
            blockers.Unblock(game::UIBlocker.HCBlockChannel.tutorial);
            Assert.True(button.interactable);
            blockers.Block(game::UIBlocker.HCBlockChannel.deckBlocker);
            Assert.True(button.interactable);
        }

        // A button click goes out as its global event, with the button as the sender.
        [Fact]
        public void ButtonClickIsSentAsItsGlobalEvent()
        {
            Watch(GlobalEvents.UIShowShop);
            var go = new GameObject("ShopButton");
            var button = go.AddComponent<Button>();
            go.AddComponent<game::UIEventSender>().m_eventToSend = GlobalEvents.UIShowShop;
            Host.Frame();

            button.onClick.Invoke();

            Assert.Equal(new[] { (GlobalEvents.UIShowShop, (object)go) }, seen);
        }

        // The connection filter holds a click back while the main network is not signed in, and asks for sign-in.
        [Fact]
        public void ConnectionFilterHoldsClicksUntilSignedIn()
        {
            Watch(GlobalEvents.UIShowShop);
            NewProfile();
            var dialog = NewNetDialog(detect: false);
            new GameObject("SocialNetworks").AddComponent<game::SocialNetworksManager>();
            var go = new GameObject("ShopButton");
            var button = go.AddComponent<Button>();
            go.AddComponent<game::UIEventConnectionFilter>();
            go.AddComponent<game::UIEventSender>().m_eventToSend = GlobalEvents.UIShowShop;
            Host.Frame();

            button.onClick.Invoke();

            Assert.Empty(seen);
            var signIn = dialog.transform.Find("NoGameCenter").GetComponent<MessageBox>();
            Assert.True(signIn.IsBoxVisible());
            Assert.Equal("ID_NO_GAMECENTER", signIn.Label);
        }

        // Back in the foreground the watchdog pings and reports the connection once it answers.
        [Fact]
        public void WatchdogReportsTheConnectionWhenThePingAnswers()
        {
            NewPing();
            var dialog = NewNetDialog(detect: true);
            dialog.OnlineStatusObserver.Subscribe(o => online.Add(o));
            Host.Frame();
            Assert.Equal(game::NetDialogController.HEICStatus.heICDetecting, dialog.GetStatus());

            Host.Pause(false);
            Host.RunFrames(90);

            Assert.Equal(new[] { true }, online);
            Assert.True(dialog.IsOnline());
        }
        readonly List<bool> online = new List<bool>();

        // A ping delay at or over the limit counts as lost and shows the no-internet box.
        [Fact]
        public void SlowPingCountsAsLostConnection()
        {
            NewPing();
            var dialog = NewNetDialog(detect: true, pingTimeout: 0);
            dialog.OnlineStatusObserver.Subscribe(o => online.Add(o));
            Host.Pause(false);
            Host.RunFrames(90);

            Assert.Equal(new[] { false }, online);
            Assert.Equal(game::NetDialogController.HEICStatus.heICConnectionLose, dialog.GetStatus());
            var box = dialog.transform.Find("NoInternet").GetComponent<MessageBox>();
            Assert.True(box.IsBoxVisible());
            Assert.Equal("ID_NO_INTERNET", box.Label);
        }

        // A malformed e-mail fails with -5 at once, without any request to the server.
        [Fact]
        public void MalformedEmailFailsLoginWithoutAskingTheServer()
        {
            var globals = NewGlobals();
            var connection = globals.ConnectionController;
            connection.LoginFailedObserver.Subscribe(c => loginFailures.Add(c));

            connection.SetCredentials("player.example.com", "secret");
            connection.TryToLogin();

            Assert.Equal(new short[] { -5 }, loginFailures);
            Assert.False(globals.LoggedToServer);
            Assert.Null(GameNetworkClient.Instance);
        }
        readonly List<short> loginFailures = new List<short>();
        readonly List<bool> logins = new List<bool>();

        // The game's own connection path reaches the server stand-in on this machine and logs in.
        [Fact]
        public void LogsInThroughTheServerStandIn()
        {
            var server = new ServerStandIn.GameServer();
            server.Start(0);
            try
            {
                PlayerPrefs.SetString(game::NetworkController.ServerAddressSetting, "127.0.0.1:" + server.Port);
                var globals = NewGlobals();
                var connection = globals.ConnectionController;
                connection.LoginSucceededObserver.Subscribe(p => logins.Add(p));
                connection.LoginFailedObserver.Subscribe(c => loginFailures.Add(c));
                globals.NetworkController.enabled = true;
                Until(() => connection.IsConnectionEstablished);
                string email = Guid.NewGuid().ToString("N") + "@test.example";
                short registered = 0;
                LoginManager.Instance.OnUserRegisteredCallback = c => registered = c;
                LoginManager.Instance.RegisterUser(email, "secret");
                Until(() => registered != 0);

                connection.SetCredentials(email, "secret");
                connection.TryToLogin();
                Until(() => logins.Count + loginFailures.Count > 0);

                Assert.Equal(new[] { false }, logins);
                Assert.True(globals.LoggedToServer);
            }
            finally
            {
                GameNetworkClient.Instance?.Finish();
                GameNetworkClient.Destroy();
                server.Stop();
            }
        }

        // The SDK wrapper gets ready after its start-up frames and serves a queued cloud-save request.
        [Fact]
        public void SdkWrapperGetsReadyAndServesQueuedSaveRequests()
        {
            var sdk = NewSdk();
            Assert.True(Sdk.IsReady());
            Assert.Equal(SocialNetwork.Type.YOURCRAFT, sdk.MainSocialNetwork);
            sdk.SavesLoadedObserver.Subscribe((n, d) => saves.Add((n, d)));
            byte[] data = Guid.NewGuid().ToByteArray();

            sdk.SaveToNetwork(SocialNetwork.Type.YOURCRAFT, data);
            sdk.RequestSavesFromNetwork(SocialNetwork.Type.YOURCRAFT);
            Assert.Empty(saves);
            Host.Frame();

            var (network, loaded) = Assert.Single(saves);
            Assert.Equal(SocialNetwork.Type.YOURCRAFT, network);
            Assert.Equal(data, loaded);
        }
        readonly List<(SocialNetwork.Type, byte[])> saves = new List<(SocialNetwork.Type, byte[])>();

        // Billing answers unpaid, so a purchase fails; only a store success grants, and a pending one says nothing.
        [Fact]
        public void PurchaseSucceedsOnlyWhenTheStoreSaysPaid()
        {
            var sdk = NewSdk();
            sdk.PurchaseStateChangedObserver.Subscribe((p, ok) => purchases.Add((p, ok)));
            try
            {
                sdk.PurchaseProduct(3);
                HeroCraftSDK.API.Purchases.TestPurchaseState = HeroCraftSDK.API.Purchases.PurchaseStates.NEW;
                sdk.PurchaseProduct(4);
                HeroCraftSDK.API.Purchases.TestPurchaseState = HeroCraftSDK.API.Purchases.PurchaseStates.SUCCESS;
                sdk.PurchaseProduct(5);
            }
            finally { HeroCraftSDK.API.Purchases.TestPurchaseState = HeroCraftSDK.API.Purchases.PurchaseStates.UNKNOWN; }

            Assert.Equal(new[] { (3, false), (5, true) }, purchases);
        }
        readonly List<(int, bool)> purchases = new List<(int, bool)>();

        // A configuration file that cannot be decoded (the cipher refuses) counts as a failed load: the last
        // settings stay, the download is tried instead, and after the allowed failures the manager stops asking.
        [Fact]
        public void RemoteConfigurationKeepsTheLastSettingsWhenTheFileCannotBeRead()
        {
            NewPreset();
            var tank = Resources.Load<GameObject>("ConfiguratorPresets/Desert").transform.Find("tank").GetComponent<game::UnitConfigurator>();
            LoadConfiguration("<Desert><tank MaxHealth='250'/></Desert>");
            Directory.CreateDirectory(Application.streamingAssetsPath);
            File.WriteAllBytes(Path.Combine(Application.streamingAssetsPath, "Test.enc"), new byte[] { 1, 2, 3 });
            var go = new GameObject("RemoteConfiguration");
            go.AddComponent<game::RemoteConfigurationCache>();
            var manager = Add<game::RemoteConfigurationManager>(go, "tryLocalFileFirst", true, "maxFailedAttemptsCount", 3,
                "delayBetweenAttempts", 1f, "delayBetweenRequests", 60f);

            Host.RunFrames(300);

            Assert.Equal("FatalFail", Get(manager, "state").ToString());
            Assert.Equal(3, Get(manager, "failuresCount"));
            Assert.Equal(250f, tank.MaxHealth);
        }

        // The battle's preset gives each alias its configurator, with remote overrides over the preset's values.
        [Fact]
        public void ConfiguratorPresetGivesEachAliasItsSettings()
        {
            NewPreset();
            var configurators = new game::ConfiguratorController();

            configurators.SetConfiguration("Desert");
            var tank = Assert.IsType<game::UnitConfigurator>(configurators.GetConfigurator("tank"));
            Assert.Equal(100f, tank.MaxHealth);
            Assert.Equal(400f, ((game::DamageableObjectConfigurator)configurators.GetConfigurator("turret")).MaxHealth);
            Assert.Null(configurators.GetConfigurator("cruiser"));
            LoadConfiguration("<Desert><tank MaxHealth='250'/></Desert>");
            Assert.Equal(250f, tank.MaxHealth);
            Assert.Equal(5, tank.Bounty);

            configurators.SetConfiguration("Arctic");
            Assert.Null(configurators.GetConfigurator("tank"));
        }

        // The scene's game options name the unit types the wave files use and the default players.
        [Fact]
        public void GameOptionsMapWaveUnitNamesToUnitTypes()
        {
            var go = new GameObject("GameOptions");
            go.AddComponent<game::GameOptions>();
            var options = game::GameOptions.GetInstance();

            Assert.Equal(game::UnitType.SupportPlatform, options.GetUnitTypeIdByString("Healer"));
            Assert.Equal(game::UnitType.Destroyer, options.GetUnitTypeIdByString("Fighter"));
            Assert.Equal(game::UnitType.None, options.GetUnitTypeIdByString("Tank"));
            Assert.Equal(new[] { "red_player", "green_player", "blue_player", "just_player", "neutral_player" },
                game::GameOptions.GetPlayersDesc().Select(p => p.playerAlias));
            UnityEngine.Object.DestroyImmediate(go);
            Assert.Null(game::GameOptions.GetInstance());
        }

        // Outside a debug build the developer console removes itself on start.
        [Fact]
        public void DeveloperConsoleRemovesItselfOutsideDebugBuilds()
        {
            var console = new GameObject("DeveloperConsole");
            Child(console, "BackPanel");
            var proto = new GameObject("CButton");
            Host.RegisterResource("CButton", proto);
            proto.AddComponent<game::DCButton>();
            console.AddComponent<game::DeveloperControler>();

            Host.Frame();

            Assert.Null(console.GetComponent<game::DeveloperControler>());
        }
    }
}
