namespace Network.ClientEngine.GameClient.Battle.Requests
{
    using Network.Data.Battle;
    using Network.Data.Common;

    /// <summary>
    /// Takes no payload; the server does the matchmaking.
    /// </summary>
    internal class SearchBattleRequest : BattleServerRequest
    {
        public override int SubCode
        {
            get
            {
                // 0x3ec is 1004, the search case in BattleManager.
                return 0x3ec;
            }
        }
    }

}
