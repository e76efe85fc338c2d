/*
 * Base for profile reply handlers on the builder server. It passes the subcode and success code
 * through and routes all profile replies to one static delegate.
 */
namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Handlers
{
    using Network.ClientEngine.GameClient.Builder.Handlers;
    using Network.Data.Common;
    using System;

    internal abstract class ProfileInfoResponseHandler : BuilderServerResponseHandler
    {
        public static Action<int, short, ClientData> OnProfileInfoMessageReceived { get; set; }

        protected ProfileInfoResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        { }

        /// <summary>
        /// Sealed, so every profile subclass reports through OnProfileInfoMessageReceived and none
        /// can choose another target.
        /// </summary>
        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnProfileInfoMessageReceived; }
        }
    }
}
