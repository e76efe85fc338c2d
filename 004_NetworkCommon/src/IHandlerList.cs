/*
 * Registers handlers and handles messages for a peer, each returning a bool.
 */
namespace Network.Common
{
    public interface IHandlerList<T>
    {
        bool RegisterHandler(IHandler<T> handler);

        bool HandleMessage(IMessage message, T peer);
    }
}
