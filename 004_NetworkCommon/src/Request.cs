/*
 * Message whose Type is always Request, holding a byte code, an optional sub-code and byte-keyed
 * parameters, all set once in the constructor; it matches Event except for Type.
 */
using System.Collections.Generic;

namespace Network.Common
{
    public class Request : IMessage
    {
        private readonly byte _code;
        readonly Dictionary<byte,object> _parameters;
        private readonly int? _subCode;

        public Request(byte code, int? subCode, Dictionary<byte,object> parameters)
        {
            _code = code;
            // The caller's dictionary is kept by reference, not copied, so its later edits are
            // visible through Parameters.
            _parameters = parameters;
            _subCode = subCode;
        }

        public byte Code
        {
            get { return _code; }
        }

        public MessageType Type
        {
            get { return MessageType.Request; }
        }

        public int? SubCode
        {
            get { return _subCode; }
        }

        public Dictionary<byte, object> Parameters
        {
            get { return _parameters; }
        }
    }
}
