/*
 * Contract for message handlers: Type, Code and SubCode form the key Client matches incoming
 * messages against, and HandleMessage processes one message.
 */
using Network.Common;

namespace Network.ClientEngine.Common.Handlers {
    public interface IMessageHandler {
        MessageType Type {
            get;
        }

        byte Code {
            get;
        }

        int? SubCode {
            get;
        }

        void HandleMessage(IMessage message);

        void OnHandleMessage(IMessage message);
    }
}
