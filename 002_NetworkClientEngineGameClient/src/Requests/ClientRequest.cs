/*
 * Base for every outgoing request. A subclass fills Parameters in its constructor and defines Code
 * and SubCode, and Send passes all three to Player.Instance. Successful replies come back through
 * the response handlers, not through the callback given to Send.
 */
using System;
using System.Collections.Generic;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Requests
{
    public abstract class ClientRequest
    {
        private Dictionary<byte, object> mParameters;

        public abstract byte Code { get; }

        public abstract int SubCode { get; }

        protected ClientRequest()
        {
            // The dictionary is created here, before any subclass constructor body runs, so
            // subclasses can add parameters right away.
            Parameters = new Dictionary<byte, object>();
        }

        protected Dictionary<byte, object> Parameters
        {
            get { return mParameters; }
            private set { mParameters = value; }
        } 
        
        public void Send(Action<int, short, ClientData> responseCallback)
        {
            // The callback runs only when the send fails, and then synchronously with
            // CannotSendRequest and null data.
            if (!Player.Instance.SentRequest(Code, SubCode, Parameters))
                responseCallback(SubCode, (short)Network.Common.ErrorCode.CannotSendRequest, null);
        }
    }
}
