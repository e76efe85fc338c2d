extern alias game;
extern alias host;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Network.ClientEngine.GameClient;
using ServerStandIn;
using UnityEngine;
using Xunit;
using GameHost = host::GameHost;
using Localization = game::Singleton<game::TextUtils.LocalizationManager, game::SingletoPolicyCreate>;
using Quality = game::Utils.Quality.QualityController;

namespace Tests.Game
{
    public class StartTests
    {
        // The README's start: boot scene → "Game" → controllers, the game server connected, and
        // the profile stored when the application quits; the log shows the boot scene's services
        // at work, and no exception or error.
        [Fact]
        public void TheGameStartsConnectsAndStoresTheProfileOnQuit()
        {
            // Objects and statics that earlier runs in this process leave behind; a real start begins without them.
            Host.Reset();
            SceneData.ResetGameStatics();
            GameNetworkClient.Destroy();
            ((System.Collections.IDictionary)SceneData.Field(typeof(HeroCraftSDK.API.SocialNetwork), "data").GetValue(null)).Clear(); // the SDK's cloud saves
            var core = game::RemoteConfigurationCore.Instance;
            core.Clear();
            object settings = SceneData.Get(core, "objectsConfigurators"); // the remote settings the start begins with
            var log = new List<(string text, LogType type)>();
            Application.LogCallback listener = (text, stackTrace, type) => { lock (log) log.Add((text, type)); };
            Application.logMessageReceived += listener;
            GameServer server = new GameServer();
            server.Start(0);
            string folder = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.True(GameHost.Run("127.0.0.1:" + server.Port, folder, 600));
                Assert.True(GameHost.Connected);
                Assert.True(GameHost.StoredOnQuit);
                string profile = Encoding.Unicode.GetString(Convert.FromBase64String(PlayerPrefs.GetString(GameHost.ProfileKey)));
                Assert.StartsWith("<xml version=\"258\"", profile);
                Assert.DoesNotContain(log, l => l.type == LogType.Exception || l.type == LogType.Error);
                string[] lines = log.Select(l => l.text).ToArray();
                string text = string.Join("", lines); // the stored profile is logged in pieces

                // A shipped quality profile chosen for the platform, also kept by the profile's quality settings.
                Assert.True(Quality.IsPassRequirements);
                Assert.Contains(lines, l => Regex.IsMatch(l, "^<--- Quality Profile Was Applied : (low|med|high)--->$"));
                Assert.Contains("<QualitySettings><Profile ", profile);

                // English from the shipped localization file; the language set is kept in the profile.
                Assert.Equal("en", Localization.Instance.GetCurrentLanguageID());
                Assert.Equal("Starting...", Localization.Instance.GetString("ID_STARTING").stringValue);
                Assert.Contains("<Entry Key=\"currentLangugeId\" Value=\"en\" />", text);

                // The remote configuration: each attempt at the address in the code fails, after three it gives
                // up, and the settings stay as they were.
                Assert.Equal(3, lines.Count(l => l.StartsWith("WWW http://res.talrinix.example/res/game_files/wip/Config.enc: ")));
                var remote = game::RemoteConfigurationManager.Instance;
                Assert.Equal("FatalFail", SceneData.Get(remote, "state").ToString());
                Assert.Same(remote.GetComponent<game::RemoteConfigurationCache>(), core.RcCache);
                Assert.Same(settings, SceneData.Get(core, "objectsConfigurators"));

                // Analytics alive; the tracking provider's stand-in measured the session.
                Assert.NotNull(game::AnalyticsManager.Instance);
                Assert.Contains("MAT: session measured", lines);
            }
            finally
            {
                Application.logMessageReceived -= listener;
                server.Stop();
                GameNetworkClient.Destroy(); // the client outlives the quit in this process
                game::RemoteConfigurationCore.Deinit();
                Host.Reset();
                SceneData.ResetGameStatics(); // what the quit left behind, for the tests after this one
                Directory.Delete(folder, true);
            }
        }
    }
}
