/*
 * Base class for the fallback handler that Client calls for events with no registered handler; its
 * Type is always Event.
 */
using Network.Common;

namespace Network.ClientEngine.Common.Handlers {
    public abstract class DefaultEventHandler : MessageHandler {
        public override MessageType Type {
            get {
                return MessageType.Event;
            }
        }
    }
}
