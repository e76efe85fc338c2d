/*
 * Holds a server reply as received: operation code, optional sub code, parameters, debug message
 * and return code, all set once by the constructor.
 */
using System.Collections.Generic;

namespace Network.Common
{
    /// <summary>
    /// Reply to a request: like Event, but with the server's return code and debug message.
    /// </summary>
    public class Response : IMessage
    {
        private readonly byte _code;
        readonly Dictionary<byte, object> _parameters;
        private readonly int? _subCode;

        public Response(byte code, int? subCode, Dictionary<byte, object> parameters, string debugMessage, short returnCode)
        {
            _code = code;
            // The dictionary is stored as passed, not copied, so later changes by its owner show
            // through Parameters; a null one stays null.
            _parameters = parameters;
            _subCode = subCode;
            DebugMessage = debugMessage;
            ReturnCode = returnCode;
        }

        public byte Code { get { return _code; } }

        public MessageType Type
        {
            get { return MessageType.Response; }
        }

        public int? SubCode
        {
            get { return _subCode; }
        }

        public Dictionary<byte, object> Parameters
        {
            get { return _parameters; }
        }

        public string DebugMessage { get; private set; }

        public short ReturnCode { get; private set; }
    }
}
