/*
 * Base for login-server response handlers. It fixes the login-server code and routes every
 * subclass to one static callback.
 */
using System;
using Network.ClientEngine.GameClient.Handlers;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Login.Handlers
{
    internal abstract class LoginServerResponseHandler : EngineResponseHandler
    {
        protected LoginServerResponseHandler(int subCode, short succesResultCode) : base((byte)PlayerMessageCode.LoginServer, subCode, succesResultCode)
        {}

        /// <summary>
        /// Shared by all login response handlers; while it is null, login responses are unpacked
        /// but not delivered.
        /// </summary>
        public static Action<int, short, ClientData> OnLoginMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnLoginMessageReceived; }
        }
    }
}
