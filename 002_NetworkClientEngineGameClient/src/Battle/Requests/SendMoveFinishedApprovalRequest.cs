namespace Network.ClientEngine.GameClient.Battle.Requests
{
    using Network.Common;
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
            // The Data key carries the packed payload, the same key every request here uses.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(command));
        }
        public override int SubCode
        {
            get
            {
                // The case BattleManager maps to the move-approval callback.
                return (int)BattleMessageCode.MoveFinished;
            }
        }
    }
}
