/*
 * Common shape of Request and Event: kind, byte code, optional sub-code, byte-keyed parameters.
 */
using System.Collections.Generic;

namespace Network.Common
{
    public interface IMessage
    {
        MessageType Type { get; }

        byte Code { get; }

        int? SubCode { get; }

        Dictionary<byte, object> Parameters { get; }
    }
}
