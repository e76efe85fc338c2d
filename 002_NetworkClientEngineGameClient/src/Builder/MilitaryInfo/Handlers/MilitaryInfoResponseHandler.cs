/*
 * Base for the builder server's military-info response handlers. Every subclass delivers to one
 * static callback, keyed by the sub-code the handler was built with.
 */
using System;
using Network.ClientEngine.GameClient.Builder.Handlers;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Handlers
{
    internal abstract class MilitaryInfoResponseHandler : BuilderServerResponseHandler
    {
        protected MilitaryInfoResponseHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {}

        /// <summary>
        /// Shared by all military-info response handlers; while it is null, their responses reach
        /// no one.
        /// </summary>
        public static Action<int, short, ClientData> OnMilitaryInfoMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnMilitaryInfoMessageReceived; }
        }
    }
}
