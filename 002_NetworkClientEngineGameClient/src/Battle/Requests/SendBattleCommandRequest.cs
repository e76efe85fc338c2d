/*
 * Wraps one battle command as a request: the constructor stores the packed command in Parameters,
 * and SubCode always reports BattleSubCode.BattleCommand.
 */
using Network.Data.Battle;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Battle.Requests
{
    internal class SendBattleCommandRequest : BattleServerRequest
    {
        #region Construct and Destruct
        public SendBattleCommandRequest(BattleCommandData command)
        {
            Parameters.Add((byte)BattleParam.BattleCommand, NetworkDataPacker.ToByteArray(command));
        }
        #endregion

        #region Public Properties
        public override int SubCode
        {
            get
            {
                // Fixed value, independent of the command passed to the constructor.
                return (int)BattleSubCode.BattleCommand;
            }
        }
        #endregion
    }
}
