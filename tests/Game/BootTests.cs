/*
 * A starter object's first updates load the Game scene exactly once, make it the active scene, and
 * remove the starter itself.
 */
extern alias game;

using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Game
{
    public class BootTests
    {
        [Fact]
        public void StarterLoadsTheGameSceneOnItsFirstUpdate()
        {
            Host.Reset();
            int built = 0;
            Host.RegisterScene("Game", 1, () => { built++; new GameObject("loaded"); });
            new GameObject("starter").AddComponent<game::starter>();

            Host.RunFrames(3);

            // The counter shows the registered builder ran only once across three frames.
            Assert.Equal(1, built);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("starter"));
            Assert.NotNull(GameObject.Find("loaded"));
        }
    }
}
