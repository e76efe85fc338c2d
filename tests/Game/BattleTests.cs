extern alias game;

using UnityEngine;
using Xunit;
using BC = game::BattleControllers;

namespace Tests.Game
{
    public class BattleTests
    {
        [Fact]
        public void Smoke()
        {
            BattleKit.Start();
            Assert.NotNull(BattleKit.Me);
            Assert.Equal(3, BC.GetPlayersController().GetPlayersCount());
        }
    }
}
