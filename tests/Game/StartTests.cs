extern alias game;
extern alias host;

using System;
using System.IO;
using System.Text;
using Network.ClientEngine.GameClient;
using ServerStandIn;
using UnityEngine;
using Xunit;
using GameHost = host::GameHost;

namespace Tests.Game
{
    public class StartTests
    {
        // The README's start: boot scene → "Game" → controllers, the game server connected, and
        // the profile stored when the application quits.
        [Fact]
        public void TheGameStartsConnectsAndStoresTheProfileOnQuit()
        {
            // Statics that earlier runs in this process leave behind; a real start begins without them.
            SceneData.ResetGameStatics();
            GameNetworkClient.Destroy();
            GameServer server = new GameServer();
            server.Start(0);
            string folder = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
            try
            {
                Assert.True(GameHost.Run("127.0.0.1:" + server.Port, folder, 300));
                Assert.True(GameHost.Connected);
                Assert.True(GameHost.StoredOnQuit);
                string profile = Encoding.Unicode.GetString(Convert.FromBase64String(PlayerPrefs.GetString(GameHost.ProfileKey)));
                Assert.StartsWith("<xml version=\"258\"", profile);
            }
            finally
            {
                server.Stop();
                GameNetworkClient.Destroy(); // the client outlives the quit in this process
                Host.Reset();
                Directory.Delete(folder, true);
            }
        }
    }
}
