/*
 * Message handler exposing Type, Code and SubCode; contravariant in peer type T.
 */
namespace Network.Common
{
    public interface IHandler<in T>
    {
        MessageType Type { get; }

        byte Code { get; }

        int? SubCode { get; }

        bool HandleMessage(IMessage message, T peer);
    }
}
