/*
 * Message whose Type is always Event, holding a byte code, an optional sub-code and a byte-keyed
 * parameter dictionary, all set once in the constructor.
 */
using System.Collections.Generic;

namespace Network.Common
{
    public class Event : IMessage
    {
        private readonly byte _code;
        readonly Dictionary<byte, object> _parameters;
        private readonly int? _subCode;

        public Event(byte code, int? subCode, Dictionary<byte, object> parameters)
        {
            _code = code;
            // The dictionary reference is stored as given and not copied, so the caller's later
            // changes show through Parameters.
            _parameters = parameters;
            _subCode = subCode;
        }

        public byte Code { get { return _code; } }

        public MessageType Type
        {
            get { return MessageType.Event; }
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
