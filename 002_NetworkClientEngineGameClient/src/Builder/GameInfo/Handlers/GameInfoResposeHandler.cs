/*
 * Base for the builder server's game-info response handlers. It routes every subclass to one
 * static callback, which GameInfoManager subscribes to.
 */
using System;
using Network.ClientEngine.GameClient.Builder.Handlers;
using Network.ClientEngine.GameClient.Handlers;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
    internal abstract class GameInfoResposeHandler : BuilderServerResponseHandler
    {
        protected GameInfoResposeHandler(int subCode, short succesResultCode) : base(subCode, succesResultCode)
        {}

        /// <summary>
        /// Shared by all game-info response handlers; while it is null, their responses are
        /// unpacked but not delivered.
        /// </summary>
        public static Action<int, short, ClientData> OnGameInfoMessageReceived { get; set; }

        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnGameInfoMessageReceived; }
        }
    }
}
