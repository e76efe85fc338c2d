/*
 * Base for battle-server reply handlers. It fixes the operation code to the battle server and
 * routes every subclass's replies to one static delegate.
 */
namespace Network.ClientEngine.GameClient.Battle.Handlers
{
    using Network.ClientEngine.GameClient.Handlers;
    using Network.Data.Battle;
    using Network.Data.Common;
    using System;

    internal abstract class BattleServerResponseHandler : EngineResponseHandler
    {
        /// <summary>
        /// This delegate is shared by all subclasses. BattleManager's constructor adds its
        /// dispatcher with +=, so each reply reaches that routing method.
        /// </summary>
        public static Action<int, short, ClientData> OnBattleMessageReceived { get; set; }

        /// <summary>
        /// The operation code is fixed to the battle server for all replies.
        /// </summary>
        protected BattleServerResponseHandler(int subCode, short succesResultCode) : base((byte)PlayerMessageCode.BattleServer, subCode, succesResultCode)
        { }

        /// <summary>
        /// Sealed, so no subclass can send replies anywhere but the shared delegate.
        /// </summary>
        protected sealed override Action<int, short, ClientData> OnMessageReceived
        {
            get { return OnBattleMessageReceived; }

        }
    }

}
