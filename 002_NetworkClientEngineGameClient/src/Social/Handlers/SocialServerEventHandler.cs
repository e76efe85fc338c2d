/*
 * Base for social-server event handlers. It fixes only the code, so the callback is chosen by
 * subclasses such as MatesEventHandler.
 */
using Network.ClientEngine.GameClient.Handlers;

namespace Network.ClientEngine.GameClient.Social.Handlers
{
    internal abstract class SocialServerEventHandler : EngineEventHandler
    {
        protected SocialServerEventHandler(int subCode) : base((byte)PlayerMessageCode.SocialServer, subCode)
        {}
    }
}
