/*
 * Holds the message type, code and sub-code that identify which incoming messages a handler
 * matches. It is fixed at construction and exposed through the MessageHandler overrides, while the
 * before and after hooks do nothing.
 */
using Network.ClientEngine.Common.Handlers;
using Network.Common;

namespace Network.ClientEngine.GameClient.Handlers
{
    public abstract class EngineMessageHandler : MessageHandler
    {
        private readonly MessageType mType;
        private readonly byte mCode;
        private readonly int mSubCode;

        protected EngineMessageHandler(MessageType type, byte code, int subCode)
        {
            mType = type;
            mCode = code;
            mSubCode = subCode;
        }

        public override MessageType Type
        {
            get { return mType; }
        }

        public override byte Code
        {
            get { return mCode; }
        }

        /// <summary>
        /// Always has a value, because it is stored from a non-null int; the Debug.Assert checks in
        /// the derived handlers rely on this.
        /// </summary>
        public override int? SubCode
        {
            get { return mSubCode; }
        }

        /// <summary>
        /// Intentionally empty hooks, so derived handlers only need to implement OnHandleMessage.
        /// </summary>
        public override void BeforeMessageReceived()
        {}

        public override void AfterMessageReceived()
        {}
    }
}
