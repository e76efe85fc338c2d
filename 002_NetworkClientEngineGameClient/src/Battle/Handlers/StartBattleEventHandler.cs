/*
 * Marks the StartBattle message code for the shared battle event handling in its base class,
 * adding nothing else.
 */
using Network.Data.Battle;

namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    class StartBattleEventHandler : BattleServerEventHandler
    {
        public StartBattleEventHandler() : base((int)MessageCode.StartBattle)
        {
            
        }
    }
}
