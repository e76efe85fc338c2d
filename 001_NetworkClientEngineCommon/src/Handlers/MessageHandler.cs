/*
 * Template for handlers: subclasses supply Type, Code and SubCode for Client's lookup, plus three
 * steps that HandleMessage runs in a fixed order.
 */
using Network.Common;

namespace Network.ClientEngine.Common.Handlers {
    public abstract class MessageHandler : IMessageHandler {
        public abstract MessageType Type {
            get;
        }

        public abstract byte Code {
            get;
        }

        public abstract int? SubCode {
            get;
        }

        public abstract void OnHandleMessage(IMessage message);

        public abstract void BeforeMessageReceived();

        public abstract void AfterMessageReceived();

        /// <summary>
        /// Runs BeforeMessageReceived, OnHandleMessage, then AfterMessageReceived. No try/finally
        /// wraps the calls, so if an earlier step throws, the later ones are skipped.
        /// </summary>
        public void HandleMessage(IMessage message) {
            BeforeMessageReceived();

            OnHandleMessage(message);

            AfterMessageReceived();
        }
    }
}
