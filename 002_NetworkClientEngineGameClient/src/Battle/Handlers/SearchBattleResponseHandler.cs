namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SearchBattleResponseHandler : BattleServerResponseHandler
    {
        /// <summary>
        /// Matches subcode 1004; result code 11 counts as success.
        /// </summary>
        public SearchBattleResponseHandler() : base(0x3ec, 0xb)
        { }   
    }

}
