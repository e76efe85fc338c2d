/*
 * Base for mates event handlers. It binds every subclass to one static callback, which receives
 * the event sub-code and the unpacked data.
 */
using System;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal abstract class MatesEventHandler : Network.ClientEngine.GameClient.Social.Handlers.SocialServerEventHandler
    {
        protected MatesEventHandler(int subCode) : base(subCode)
        {
        }

        /// <summary>
        /// Shared by all mates event handlers; while it is null, mates events are skipped without
        /// being unpacked.
        /// </summary>
        public static Action<int, ClientData> OnMatesEventReceived { get; set; }

        protected sealed override Action<int, ClientData> OnMessageReceived
        {
            get
            {
                return OnMatesEventReceived;
            }
        }
    }
}
