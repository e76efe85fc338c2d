/*
 * Base for friendship events pushed by the server. It takes only a subcode, with no success code,
 * and routes every subclass's events to one static delegate.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.ClientEngine.GameClient.Social.Handlers;
    using Network.Data.Common;
    using System;

    internal abstract class FriendshipInfoEventHandler : SocialServerEventHandler
    {
        public static Action<int, ClientData> OnFriendshipInfoEventReceived { get; set; }

        protected FriendshipInfoEventHandler(int subCode) : base(subCode)
        { }

        /// <summary>
        /// Sealed, so each friendship event subclass reports through OnFriendshipInfoEventReceived.
        /// </summary>
        protected sealed override Action<int, ClientData> OnMessageReceived
        {
            get { return OnFriendshipInfoEventReceived; }
        }
    }
}
