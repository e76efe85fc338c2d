/*
 * Base for black-list reply handlers on the social server. It routes every subclass's replies to
 * one static delegate, which BlackListManager subscribes to.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
    using System;
    using GameClient.Social.Handlers;
    using Network.Data.Common;
    using Network.Data.Social;

    internal abstract class BlackListResponseHandler : SocialServerResponseHandler
    {
        public static Action<int, short, ClientData> OnBlackListMessageReceived { get; set; }

        protected BlackListResponseHandler(int subCode, short succesResultCode)
            : base(subCode, succesResultCode)
        {
        }

        /// <summary>
        /// Sealed, so every black-list reply reaches OnBlackListMessageReceived.
        /// </summary>
        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnBlackListMessageReceived; }
        }
    }
}
