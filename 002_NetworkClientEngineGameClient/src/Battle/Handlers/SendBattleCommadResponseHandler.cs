/*
 * Handles the reply to a sent battle command. The command-received return code counts as success,
 * and the reply goes out through the battle servers' shared reply delegate.
 */
namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.Common;
    using Network.Data.Battle;
    using Network.Data.Common;

    internal class SendBattleCommadResponseHandler : BattleServerResponseHandler
    {
        /// <summary>
        /// Matches the battle-command case in BattleManager.
        /// </summary>
        public SendBattleCommadResponseHandler() : base((int)BattleMessageCode.BattleCommand, (short)ClientReturnCode.CommandReceived)
        { }
    }
}
