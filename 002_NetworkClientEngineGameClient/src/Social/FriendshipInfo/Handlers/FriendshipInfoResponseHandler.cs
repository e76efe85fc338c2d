/*
 * Base for the social server's friendship-info response handlers. Each subclass delivers to one
 * static callback, keyed by its sub-code.
 */
using System;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    internal abstract class FriendshipInfoResponseHandler : Network.ClientEngine.GameClient.Social.Handlers.SocialServerResponseHandler
    {
        protected FriendshipInfoResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {
        }

        /// <summary>
        /// Shared by all friendship-info response handlers; while it is null, their responses reach
        /// no one.
        /// </summary>
        public static Action<int, short, ClientData> OnFriendshipInfoMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get
            {
                return OnFriendshipInfoMessageReceived;
            }
        }
    }
}
