/*
 * Asks the battle server to start looking for a battle. It adds no payload of its own, so the
 * subcode alone says what is wanted.
 */
namespace Network.ClientEngine.GameClient.Battle.Requests
{
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SearchBattleRequest : BattleServerRequest
    {
        public override int SubCode
        {
            get
            {
                // The search case in BattleManager.
                return (int)BattleMessageCode.SearchBattle;
            }
        }
    }

}
