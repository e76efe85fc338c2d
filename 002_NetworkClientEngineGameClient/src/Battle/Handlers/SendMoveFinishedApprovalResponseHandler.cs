namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SendMoveFinishedApprovalResponseHandler : BattleServerResponseHandler
    {
        /// <summary>
        /// Matches subcode 1002; result code 0xd (13) counts as success.
        /// </summary>
        public SendMoveFinishedApprovalResponseHandler() : base(0x3ea, 0xd)
        { }
    }
}
