/*
 * Base class for the fallback handler that Client calls for responses with no registered handler;
 * its Type is always Response.
 */
using Network.Common;

namespace Network.ClientEngine.Common.Handlers {
    public abstract class DefaultResponseHandler : MessageHandler {
        public override MessageType Type {
            get {
                return MessageType.Response;
            }
        }
    }
}
