/*
 * Base handler for server responses. It accepts only Response messages, unpacks the data parameter
 * or falls back to DefaultData, then passes the sub-code, the server's return code and the data to
 * a callback supplied by each subclass. The success result code is stored but never compared here,
 * so callbacks get every return code and must check it themselves.
 */
using System;
using System.Diagnostics;
using Network.Common;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Handlers
{
    public abstract class EngineResponseHandler : EngineMessageHandler
    {
        private readonly short mSussesResultCode;

        protected abstract Action<int, short, ClientData> OnMessageReceived { get; }

        protected EngineResponseHandler(byte code, int subCode, short succesResultCode)
            : base(MessageType.Response, code, subCode)
        {
            mSussesResultCode = succesResultCode;
        }

        public override void OnHandleMessage(IMessage message)
        {
            var response = message as Response;
            if (response == null)
            {
                GameNetworkClient.Instance.GetGlobalLogger().LogFormatWarnign("Not a valid response. Code {0}, subCode {1}.", Code, SubCode);
                return;
            }
            
            // The data is unpacked before the subscriber check, so a payload that fails to
            // deserialize throws even when nobody is listening.
            var responseData = ExtractParameters(message);
            
            if (OnMessageReceived != null)
            {
                Debug.Assert(SubCode.HasValue, "SubCode != null");
                // ReturnCode is passed through unchanged, whether or not it equals the success
                // code.
                OnMessageReceived((int)SubCode, response.ReturnCode, responseData);
            }
        }

        /// <summary>
        /// Null by default. Subclasses override it to return a fresh empty object, for example an
        /// empty ClientDataList, so listeners get a value even when the response has no data
        /// parameter.
        /// </summary>
        protected virtual ClientData DefaultData
        {
            get { return null; }
        }

        protected virtual ClientData ExtractParameters(IMessage message)
        {
            if (message.Parameters.ContainsKey((byte)MessageParameterCode.Data))
                return (ClientData)NetworkDataPacker.FromByteArray((byte[])message.Parameters[(byte)MessageParameterCode.Data]);

            // Reached when the Data key is absent. Each call to the DefaultData property builds a
            // new object in the overriding subclasses shown.
            return DefaultData;
        }
    }
}
