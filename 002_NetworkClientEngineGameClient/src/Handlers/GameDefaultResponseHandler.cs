/*
 * Fallback response handler for the GameEngine operation code. It logs a warning with the code and
 * subcode of any response it is given, and its before-receipt and after-receipt hooks do nothing.
 */
using Network.ClientEngine.Common.Handlers;
using Network.Common;

namespace Network.ClientEngine.GameClient.Handlers
{
    public class GameDefaultResponseHandler : DefaultResponseHandler
    {
        public override void OnHandleMessage(IMessage message)
        {
            GameNetworkClient.Instance.GetGlobalLogger().LogFormatWarnign("Unexpected response with code {0} and subcode {1}.", message.Code, message.SubCode);
        }

        public override byte Code
        {
            get { return (byte)OperationCode.GameEngine; }
        }

        /// <summary>
        /// Returns null instead of a subcode, so Code alone identifies this handler.
        /// </summary>
        public override int? SubCode
        {
            get { return null; }
        }

        public override void BeforeMessageReceived() { }

        public override void AfterMessageReceived() { }
    }
}
