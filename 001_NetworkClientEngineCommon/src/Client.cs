/*
 * Client dispatches incoming messages to handlers looked up by message code and optional subcode,
 * with separate tables for responses and events, and it falls back to a default handler when no
 * entry matches. Subclasses supply connecting, sending and the Update step. HandleMessage is
 * protected, so only subclasses can push messages into the tables that RegisterHandler fills.
 */
using System.Collections.Generic;
using Network.ClientEngine.Common.Handlers;
using Network.Common;

namespace Network.ClientEngine.Common {
    public abstract class Client {
        private readonly DefaultEventHandler mDefaultEventHandler;
        private readonly DefaultResponseHandler mDefaultResponseHandler;
        /// <summary>
        /// The key is the code widened to int plus the nullable subcode, and lookups are exact: a
        /// handler registered with a null subcode matches only messages whose SubCode is also null,
        /// not every subcode.
        /// </summary>
        private readonly Dictionary<KeyValuePair<int, int?>, MessageHandler> mResponseHandlerList = new Dictionary<KeyValuePair<int, int?>, MessageHandler>();
        private readonly Dictionary<KeyValuePair<int, int?>, MessageHandler> mEventHandlerList = new Dictionary<KeyValuePair<int, int?>, MessageHandler>();

        protected readonly OnConnected mConnectedDelegate;
        protected readonly OnDisconnected mDisconnectedDelegate;

        protected
            Client(DefaultEventHandler defaultEventHandler, DefaultResponseHandler defaultResponseHandler, OnConnected connectedDelegate, OnDisconnected disconnectedDelegate) {
            mDefaultEventHandler = defaultEventHandler;
            mDefaultResponseHandler = defaultResponseHandler;
            mConnectedDelegate = connectedDelegate;
            mDisconnectedDelegate = disconnectedDelegate;
        }

        public abstract ClientState ClientState {
            get;
        }

        public abstract bool Connect();

        public abstract void Disconnect();

        public abstract bool SendRequest(Request request, bool sendReliable, bool encrypted);

        public abstract void Update();

        /// <summary>
        /// A handler whose Type sets both the Response and Event flags goes into both tables.
        /// Existing keys are never replaced, so the first registration wins. The result is true if
        /// the handler was added to at least one table. For example, with Type Response|Event and
        /// the response key already taken, it is added to the events table only and true is
        /// returned.
        /// </summary>
        public bool RegisterHandler(MessageHandler handler) {
            bool rtn = false;

            var key = new KeyValuePair<int, int?>((int) handler.Code, handler.SubCode);

            if ((handler.Type & MessageType.Response) == MessageType.Response) {
                if (!mResponseHandlerList.ContainsKey(key)) {
                    mResponseHandlerList.Add(key, handler);
                    rtn = true;
                }
            }

            if ((handler.Type & MessageType.Event) == MessageType.Event) {
                if (!mEventHandlerList.ContainsKey(key)) {
                    mEventHandlerList.Add(key, handler);
                    rtn = true;
                }
            }

            return rtn;
        }

        protected bool HandleMessage(IMessage message) {
            bool handled = false;
            var key = new KeyValuePair<int, int?>((int) message.Code, message.SubCode);

            // The switch compares Type exactly, so a message with combined flags, or with neither
            // flag, matches no case, reaches no handler (not even a default one) and returns
            // false.
            switch (message.Type) {
                case MessageType.Response:
                    if (mResponseHandlerList.ContainsKey(key)) {
                        mResponseHandlerList[key].HandleMessage(message);
                        handled = true;
                    }
                    else {
                        // A message handled by a default handler still returns false, so the
                        // result means only that a registered handler took the message.
                        mDefaultResponseHandler.HandleMessage(message);
                    }
                    break;
                case MessageType.Event:
                    if (mEventHandlerList.ContainsKey(key)) {
                        mEventHandlerList[key].HandleMessage(message);
                        handled = true;
                    }
                    else {
                        mDefaultEventHandler.HandleMessage(message);
                    }
                    break;
            }

            return handled;
        }

        public delegate void OnConnected();

        public delegate void OnDisconnected();
    }
}
