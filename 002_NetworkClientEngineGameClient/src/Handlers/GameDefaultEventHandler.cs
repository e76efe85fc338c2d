using Network.ClientEngine.Common.Handlers;
using Network.Common;

namespace Network.ClientEngine.GameClient.Handlers
{
    /// <summary>
    /// The catch-all handler for events that no other handler claimed; it only logs them.
    /// </summary>
    public class GameDefaultEventHandler : DefaultEventHandler
    {
        public override void OnHandleMessage(IMessage message)
        {
            GameNetworkClient.Instance.GetGlobalLogger().LogFormatWarnign("Unexpected event with code {0} and subcode {1}.", message.Code, message.SubCode);
        }

		public override byte Code { get { return (byte)OperationCode.GameEngine; } }
		
		/// <summary>
		/// A null subcode lets this handler match any subcode under its code.
		/// </summary>
		public override int? SubCode { get { return null; } }

		public override void BeforeMessageReceived() { }

		public override void AfterMessageReceived() { }
    }
}
