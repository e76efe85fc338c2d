/*
 * Base handler for server-pushed events. It rejects any message that is not an Event, unpacks the
 * optional data parameter and passes the handler's sub-code and that data to a callback that each
 * subclass supplies. Unlike responses, events carry no result code.
 */
using System;
using System.Diagnostics;
using Network.Common;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Handlers
{
    public abstract class EngineEventHandler : EngineMessageHandler
    {
        /// <summary>
        /// Subclasses return a static callback, so all handlers of one family share a single
        /// subscriber.
        /// </summary>
        protected abstract Action<int, ClientData> OnMessageReceived { get; }

        protected EngineEventHandler(byte code, int subCode)
            : base(MessageType.Event, code, subCode)
        {}

        public override void OnHandleMessage(IMessage message)
        {
            var evnt = message as Event;
            // A message that is not an Event is logged as a warning and ignored; the callback is
            // not invoked.
            if (evnt == null) 
            {
                GameNetworkClient.Instance.GetGlobalLogger().LogFormatWarnign("Not a valid event. Code {0}, subCode {1}.", Code, SubCode);
                return;
            }

            // The data is unpacked only when someone is listening, so with no subscriber the
            // payload is never deserialized.
            if (OnMessageReceived != null)
            {
                Debug.Assert(SubCode.HasValue, "SubCode != null");
                var evntData = ExtractParameters(message);
                OnMessageReceived((int)SubCode, evntData);
            }
        }

        /// <summary>
        /// Returns null when the message has no data parameter; the event path has no default-data
        /// fallback.
        /// </summary>
        protected virtual ClientData ExtractParameters(IMessage message)
        {
            if (message.Parameters.ContainsKey((byte)MessageParameterCode.Data))
                return (ClientData)NetworkDataPacker.FromByteArray((byte[])message.Parameters[(byte)MessageParameterCode.Data]);

            return null;
        }
    }
}
