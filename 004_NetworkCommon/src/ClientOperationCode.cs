/*
 * Client operation areas as distinct bits, combinable with bitwise OR.
 */
using System;

namespace Network.Common
{
    [Flags]
    public enum ClientOperationCode
    {
        Social = 0x01,
        Login = 0x02,
        Builder = 0x04,
        Battle = 0x08,
        Task = 0x10,
        Chat = 0x20,
    }
}
