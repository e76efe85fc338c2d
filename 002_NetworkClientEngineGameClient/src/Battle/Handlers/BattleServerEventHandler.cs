/*
 * Base for battle-server event handlers. It fixes the message code to the battle server and points
 * every subclass at one static callback, so a subclass only has to supply its sub-code.
 */
using System;
using Network.ClientEngine.GameClient.Handlers;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    internal abstract class BattleServerEventHandler : EngineEventHandler
    {
        protected BattleServerEventHandler(int subCode)
            : base((byte)PlayerMessageCode.BattleServer, subCode)
        {}

        /// <summary>
        /// One callback shared by every battle event handler; while it is null, incoming battle
        /// events are skipped without their data being unpacked.
        /// </summary>
        public static Action<int, ClientData> OnBattleEventReceived { get; set; }

        protected override sealed Action<int, ClientData> OnMessageReceived
        {
            get { return OnBattleEventReceived; }
        }
    }
}
