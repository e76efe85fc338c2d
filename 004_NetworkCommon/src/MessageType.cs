/*
 * Message kinds as distinct bits, combinable with bitwise OR.
 */
using System;

namespace Network.Common
{
    [Flags]
    public enum MessageType
    {
        Request = 0x01,
        Response = 0x02,
        Event = 0x04,
    }
}
