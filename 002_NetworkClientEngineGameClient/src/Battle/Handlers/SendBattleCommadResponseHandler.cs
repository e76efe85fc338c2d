namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SendBattleCommadResponseHandler : BattleServerResponseHandler
    {
        /// <summary>
        /// Matches subcode 1001, the battle-command case in BattleManager.
        /// </summary>
        public SendBattleCommadResponseHandler() : base(0x3e9, 0xc)
        { }
    }
}
