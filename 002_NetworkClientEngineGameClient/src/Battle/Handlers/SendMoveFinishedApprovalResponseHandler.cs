/*
 * Handles the reply to a move-finished approval, with move-finished-approved as the success code.
 * Its subcode pairs it with SendMoveFinishedApprovalRequest.
 */
namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Common;
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SendMoveFinishedApprovalResponseHandler : BattleServerResponseHandler
    {
        public SendMoveFinishedApprovalResponseHandler() : base((int)BattleMessageCode.MoveFinished, (short)ClientReturnCode.MoveFinishedApproved)
        { }
    }
}
