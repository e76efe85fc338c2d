/*
 * Base for the social server's mates response handlers. It routes every subclass to one static
 * callback with the sub-code, result code and data.
 */
using System;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal abstract class MatesResponseHandler : Network.ClientEngine.GameClient.Social.Handlers.SocialServerResponseHandler
    {
        protected MatesResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {
        }

        /// <summary>
        /// Shared by all mates response handlers; while it is null, their responses are unpacked
        /// but not delivered.
        /// </summary>
        public static Action<int, short, ClientData> OnMatesMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get
            {
                return OnMatesMessageReceived;
            }
        }
    }
}
