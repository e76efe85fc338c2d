/*
 * Base for the social server's users-info response handlers. Every subclass delivers to the static
 * OnUnitsInfoMessageReceived callback, keyed by its sub-code.
 */
using System;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    internal abstract class UsersInfoResponseHandler : Network.ClientEngine.GameClient.Social.Handlers.SocialServerResponseHandler
    {
        protected UsersInfoResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {
        }

        /// <summary>
        /// Shared by all users-info response handlers; while it is null, their responses reach no
        /// one.
        /// </summary>
        public static Action<int, short, ClientData> OnUnitsInfoMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnUnitsInfoMessageReceived; }
        }
    }
}
