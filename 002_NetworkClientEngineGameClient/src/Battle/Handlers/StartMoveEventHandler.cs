/*
 * Marks the StartBattleMove message code for the shared battle event handling in its base class,
 * adding nothing else.
 */
using Network.Data.Battle;

namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    class StartMoveEventHandler : BattleServerEventHandler
    {
        public StartMoveEventHandler() : base((int)MessageCode.StartBattleMove)
        {
            
        }
    }
}
