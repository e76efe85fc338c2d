/*
 * Routes the battle-finished event from the battle server to the callback that all battle event
 * handlers share.
 */
using Network.Data.Battle;

namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    internal class BattleFinishedEventHandler : BattleServerEventHandler
    {
        public BattleFinishedEventHandler() : base((int)BattleServerMessageCode.BattleFinishedEvent)
        {
        }
    }
}
