/*
 * Builds the game's social services on a simulated Android host and tests sign-in, cloud saves,
 * the login button and the highscores screen through them. Services sets up the scene, and every
 * test calls its steps in the same order: Fresh resets the host and the game's statics and gives
 * them a new temporary folder, Profile adds the player profile, and Social waits until the SDK
 * wrapper is ready and signs out of every network. Most tests then call SignedIn, which waits for
 * the manager's own retry to sign in. Time passes only through Host.Frame, so every wait is a
 * bounded loop of 0.1 s frames.
 */
extern alias game;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.Game.SceneData;
using HCPlayerProfile = game::HCPlayerProfile;
using HCSDKWrapper = game::HCSDKWrapper;
using SNM = game::SocialNetworksManager;
using Net = game::SocialNetwork;

namespace Tests.Game
{
    /// <summary>The boot scene's services as the game wires them, for the tests of areas G-I.</summary>
    internal static class Services
    {
        /// <summary>
        /// The profile component types that every test profile gets. Profile puts any extra part
        /// types after these and stores the full type names in the profile's
        /// ProfileNameOfComponents field.
        /// </summary>
        public static readonly Type[] BaseParts = { typeof(game::HCPlayerProfileLocalProperties), typeof(game::HCPlayerProfileGameOptions) };

        /// <summary>Fresh host on Android (main network Google Play Games; the profile waits for the SDK) with its own
        /// folders; the application package holds the given files.</summary>
        public static void Fresh(params (string path, string text)[] apkFiles)
        {
            // Reset comes before any object is made, so objects and singletons left by an earlier
            // test in the same process do not reach this one.
            Host.Reset();
            ResetGameStatics();
            // The GUID-named folder under the temp path keeps each test's package and persistent
            // data apart, so no test reads another's files. These folders are not deleted here.
            string dir = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string apk = Path.Combine(dir, "game.apk");
            // The package file is written before SetPaths points the host at it.
            Package(apk, apkFiles);
            Host.SetPaths(apk, Path.Combine(dir, "persistent"), Path.Combine(dir, "streaming"));
            Host.Platform = RuntimePlatform.Android;
        }

        /// <summary>A component whose fields are set before it wakes.</summary>
        public static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
        {
            // The new GameObject is active, so the component wakes as soon as it is added. No
            // separate activation step is needed.
            return SceneData.Add<T>(new GameObject(name), fields);
        }

        /// <summary>A component on a new child of parent (build under an inactive root: all wake together).</summary>
        public static T Child<T>(GameObject parent, string name, params (string field, object value)[] fields) where T : Component
        {
            // Unlike Add, the fields are set by Set after AddComponent. Under an active parent the
            // component would already have woken by then, which is why the parent must sit under
            // an inactive root.
            return Set(SceneData.Child(parent, name).AddComponent<T>(), fields);
        }

        /// <summary>An inactive object holding T (never woken), for references the test path does not use.</summary>
        public static T Idle<T>(string name = "idle") where T : Component
        {
            // Deactivating before AddComponent keeps Awake from running, because a component added
            // to an inactive object does not wake until the object is activated.
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The extra part types follow BaseParts, and Add sets the list before the profile wakes.
        /// For example, Profile(typeof(HCPlayerProfileStatistics)) gives three names: the two base
        /// types, then the statistics type.
        /// </summary>
        public static HCPlayerProfile Profile(params Type[] parts)
        {
            return Add<HCPlayerProfile>("HCPlayerProfile", ("ProfileNameOfComponents", BaseParts.Concat(parts).Select(t => t.FullName).ToList()));
        }

        /// <summary>Ping, network dialog, SDK wrapper and social manager; runs until the SDK is ready, signed out everywhere.</summary>
        public static void Social()
        {
            // The element type of PingController's data array is read by reflection, and an empty
            // array of that type is built. The controller then starts with zero entries and a
            // loopback fallbackURL.
            var pingData = Field(typeof(game::Utils.PingController), "data").FieldType.GetElementType();
            Add<game::Utils.PingController>("PingController", ("data", Array.CreateInstance(pingData, 0)), ("fallbackURL", "127.0.0.1"));
            // The message boxes are idle components on inactive objects. The dialog controller
            // holds real references to them, but they never wake.
            Add<game::NetDialogController>("NetDialogController",
                ("networkDetect", new game::HCPlatformDependency { p_values = new List<string> { "", "", "true" } }),
                ("messageBox", Idle<game::UIMessageBox>()), ("messageBoxGC", Idle<game::UIMessageBox>()));
            // The wrapper is created first and the social manager after it. Both wake on
            // AddComponent because their objects are active.
            new GameObject("HCSDKWrapper").AddComponent<HCSDKWrapper>();
            new GameObject("SocialNetworksManager").AddComponent<SNM>();
            // Pumps at most 100 frames of 0.1 s, which is ten simulated seconds, and stops as soon
            // as IsReady is true. The assert after it turns a timeout into a failure instead of a
            // silent pass.
            for (int i = 0; i < 100 && !HCSDKWrapper.IsReady(); i++) Host.Frame(0.1f);
            Assert.True(HCSDKWrapper.IsReady());
            // Logs out of every value of Net.Type, so each test starts signed out everywhere.
            foreach (Net.Type t in Enum.GetValues(typeof(Net.Type))) HCSDKWrapper.Instance.LogoutFromNetwork(t);
        }

        /// <summary>
        /// Steps 0.1 s frames while the running total is below seconds. Run(3f) is therefore about
        /// 30 frames, since float rounding of the total can shift the count by one.
        /// </summary>
        public static void Run(float seconds) { for (float t = 0; t < seconds; t += 0.1f) Host.Frame(0.1f); }

        /// <summary>Runs until the manager's own retry has signed in the main network and the cloud profile has loaded.</summary>
        public static void SignedIn()
        {
            // Waits up to 200 frames, or 20 simulated seconds. No login call is made here, so the
            // loop only waits for the main network and the profile to be ready, and it needs both
            // at once.
            for (int i = 0; i < 200 && !(SNM.Instance.CheckMainNetwork() && HCPlayerProfile.IsReady()); i++) Host.Frame(0.1f);
            Assert.True(SNM.Instance.CheckMainNetwork() && HCPlayerProfile.IsReady());
        }

        /// <summary>The local profile save (PlayerPrefs, Base64 of UTF-16 XML).</summary>
        public static string LocalSave() { return System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(PlayerPrefs.GetString("LocalPlayer_v1_01local"))); }

        /// <summary>
        /// Makes a bare UI Text on a new active object, used as a label whose text the tests read
        /// back.
        /// </summary>
        public static Text Text(string name = "text") { return new GameObject(name).AddComponent<Text>(); }
    }

    /// <summary>
    /// Each test rebuilds its scene from Services.Fresh, so the assertions do not depend on what
    /// another test created in the scene.
    /// </summary>
    public class SocialTests
    {
        /// <summary>
        /// The main network on Android. The assertions contrast it with Facebook, which only the
        /// login button signs in.
        /// </summary>
        const Net.Type Main = Net.Type.GOOGLE_PLAY_GAMES;

        /// <summary>
        /// Three simulated seconds after Social, nothing is active or signed in and the profile is
        /// not ready. Only the longer wait in SignedIn sees the manager initialize and sign in the
        /// main network, while Facebook stays signed out.
        /// </summary>
        [Fact]
        public void SignInComesOnlyFromTheManagersLoginCallThenTheCloudProfileLoads()
        {
            Services.Fresh();
            Services.Profile();
            Services.Social();
            Services.Run(3f);

            Assert.False(SNM.Instance.IsNetworkActive(Main));
            Assert.False(SNM.Instance.IsLoggedInSomewhere());
            Assert.False(SNM.Instance.Initialized);
            Assert.False(HCPlayerProfile.IsReady());

            Services.SignedIn();
            Assert.True(SNM.Instance.Initialized);
            Assert.True(SNM.Instance.IsNetworkActive(Main));
            Assert.True(SNM.Instance.IsLoggedIn(Main));
            Assert.False(SNM.Instance.IsLoggedIn(Net.Type.FACEBOOK));
        }

        /// <summary>
        /// After one save and one request, exactly one pack arrives, holding one descriptor from
        /// the main network. With that network deactivated, a request answers at once with an empty
        /// pack. After reactivation the first value comes back, so the save made in between never
        /// reached the network.
        /// </summary>
        [Fact]
        public void CloudSaveGoesOnlyToTheSignedInMainNetworkAndComesBackAsItsDataPack()
        {
            Services.Fresh();
            Services.Profile();
            Services.Social();
            Services.SignedIn();
            var packs = new List<Net.DataDescriptor[]>();
            // The handler is kept in a local and held to the end by GC.KeepAlive. The observer is
            // a WeakDelegate, which could otherwise lose a subscriber that has been collected
            // before a pack arrives.
            game::WeakDelegate<Net.DataDescriptor[]>._Delegate onPack = packs.Add;
            SNM.Instance.DataPackReceivedObserver.Subscribe(onPack);

            // Saves are Base64 text (the profile reads them so); the SDK keeps them for later tests too.
            string first = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            // The save goes out before the request, so the request reads back this value.
            // Run(0.3f) gives the answer a few frames to arrive.
            SNM.Instance.SaveDataToAllNetworks(first);
            SNM.Instance.RequestDataFromAllNetworks();
            Services.Run(0.3f);
            var pack = Assert.Single(packs);
            Assert.Equal(Main, Assert.Single(pack).netType);
            Assert.Equal(first, pack[0].data);

            SNM.Instance.DeactivateNetwork(Main);
            Assert.False(SNM.Instance.IsLoggedIn(Main));
            // A second save is made while the main network is inactive. The check on packs[2]
            // below shows it was not stored.
            SNM.Instance.SaveDataToAllNetworks(Convert.ToBase64String(new byte[3]));
            SNM.Instance.RequestDataFromAllNetworks();
            Assert.Empty(packs[1]); // nothing active to ask: an empty pack at once

            // Reactivating is enough for requests to reach the network again; no new sign-in is
            // done.
            SNM.Instance.ActivateNetwork(Main);
            SNM.Instance.RequestDataFromAllNetworks();
            Services.Run(0.3f);
            Assert.Equal(first, Assert.Single(packs[2]).data);
            GC.KeepAlive(onPack);
        }

        [Fact]
        public void LoginButtonTogglesFacebookAndRelabelsItself()
        {
            Services.Fresh();
            Services.Profile();
            Services.Social();
            Services.SignedIn();
            Text label = Services.Text();
            var button = Services.Add<game::UILoginButton>("UILoginButton", ("loginStateText", label));
            // One frame lets the button wake and set its label. After that, each OnClick changes
            // Facebook's state and the label at once, with no frames in between.
            Host.Frame();
            Assert.Equal("ID_MAIN_SCREEN_LOGIN_BTN", label.text);

            button.OnClick();
            Assert.True(SNM.Instance.IsLoggedIn(Net.Type.FACEBOOK));
            Assert.Equal("ID_MAIN_SCREEN_LOGOUT_BTN", label.text);

            // The second click logs out of Facebook and also deactivates it, while the main
            // network stays signed in.
            button.OnClick();
            Assert.False(SNM.Instance.IsLoggedIn(Net.Type.FACEBOOK));
            Assert.False(SNM.Instance.IsNetworkActive(Net.Type.FACEBOOK));
            Assert.Equal("ID_MAIN_SCREEN_LOGIN_BTN", label.text);
            Assert.True(SNM.Instance.IsLoggedIn(Main));
        }

        [Fact]
        public void LeaderboardSendsTheTotalScoreFirstThenListsTheMainNetworksRowsAndThePlayer()
        {
            Services.Fresh();
            Services.Profile(typeof(game::HCPlayerProfileStatistics));
            Services.Social();
            Services.SignedIn();
            // The two statistics add up to the total shown before the screen opens: 30 + 12 = 42.
            // With no rank yet, the position reads "--".
            var stats = ProfileWorld.Part<game::HCPlayerProfileStatistics>();
            stats.ScoresForWins = 30;
            stats.ScoresForKills = 12;
            var row = new GameObject("row");
            // The row prefab is registered as a host resource named "row" and also passed as
            // tableEntryPrefab. Its three Text children are wired to the entry's fields before any
            // copy is made.
            Host.RegisterResource("row", row);
            row.AddComponent<RectTransform>();
            var entry = row.AddComponent<game::UIHighscoresTableEntry>();
            foreach (string field in new[] { "rankText", "loginText", "scoresText" })
            {
                var text = new GameObject(field);
                text.transform.SetParent(row.transform);
                SceneData.Set(entry, field, text.AddComponent<Text>());
            }
            var table = new GameObject("table");
            Text name = Services.Text("name"), scores = Services.Text("scores"), position = Services.Text("position");
            var screen = Services.Add<game::UIHighscoresScreen>("UIHighscoresScreen", ("filterButtonsContainer", new GameObject("filters")),
                ("tableEntriesContainer", table), ("playerName", name), ("playerScoresText", scores), ("playerPositionText", position), ("tableEntryPrefab", row));
            Host.Frame();
            Assert.Equal("42", scores.text);
            Assert.Equal("--", position.text);

            screen.gameObject.SetActive(true); // shown: asks the networks and stays open for the rows
            // Half a second of frames lets the networks answer. The table then holds a single row:
            // the player at rank 1 under the SDK's profile name, which also fills the player's own
            // name and position.
            Services.Run(0.5f);
            var rows = table.GetComponentsInChildren<game::UIHighscoresTableEntry>();
            Assert.Equal("1", ((Text)SceneData.Get(Assert.Single(rows), "rankText")).text);
            Assert.Equal("sdk_wrapper_profile", ((Text)SceneData.Get(rows[0], "loginText")).text);
            Assert.Equal("1", position.text);
            Assert.Equal("sdk_wrapper_profile", name.text);
        }
    }
}
