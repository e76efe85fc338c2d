/*
 * Base class for economics reply handlers. It passes the subcode and success code to
 * BuilderServerResponseHandler, and every subclass reports through the one static
 * OnEconomicsInfoMessageReceived delegate, because OnMessageReceived is sealed here.
 */
using System;
using Network.ClientEngine.GameClient.Builder.Handlers;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Handlers
{
    internal abstract class EconomicsInfoResponseHandler : BuilderServerResponseHandler
    {
        protected EconomicsInfoResponseHandler(int subCode, short succesResultCode)
            : base(subCode, succesResultCode)
        {
        }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            // The static property is read on each access, so a delegate assigned after the handler
            // is built is still used; it is null until something assigns it.
            get { return OnEconomicsInfoMessageReceived; }
        }

        public static Action<int, short, ClientData> OnEconomicsInfoMessageReceived { get; set; }
    }
}
