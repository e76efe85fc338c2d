/*
 * Handles the search-battle reply and treats the request-added return code as success. Its subcode
 * matches the one SearchBattleRequest sends.
 */
namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Common;
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SearchBattleResponseHandler : BattleServerResponseHandler
    {
        public SearchBattleResponseHandler() : base((int)BattleMessageCode.SearchBattle, (short)ClientReturnCode.SearchBattleRequestAdded)
        { }   
    }

}
