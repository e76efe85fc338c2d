namespace Network.ClientEngine.GameClient.Battle.Requests
{
    using Network.Data.Battle;
    using Network.Data.Common;

    /// <summary>
    /// Sends the finished move to the battle server with the same subcode its response handler
    /// matches on.
    /// </summary>
    internal class SendMoveFinishedApprovalRequest : BattleServerRequest
    {
        public SendMoveFinishedApprovalRequest(FinishedMoveData command)
        {
            // Parameter key 28 carries the packed payload, the same key every request here uses.
            this.Parameters.Add((byte) 28, NetworkDataPacker.ToByteArray(command));
        }
        public override int SubCode
        {
            get
            {
                // 0x3ea is 1002, the case BattleManager maps to the move-approval callback.
                return 0x3ea;
            }
        }
    }
}
