/*
 * Base for the social server's clan response handlers. Every subclass delivers to one static
 * callback, keyed by its sub-code.
 */
using System;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class ClansResponseHandler : Network.ClientEngine.GameClient.Social.Handlers.SocialServerResponseHandler
    {
        protected ClansResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {
        }

        /// <summary>
        /// Shared by all clan response handlers; while it is null, clan responses reach no one.
        /// </summary>
        public static Action<int, short, ClientData> OnClansMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get
            {
                return OnClansMessageReceived;
            }
        }
    }
}
