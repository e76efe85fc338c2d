/*
 * Base for social-server response handlers. It fixes the social-server code and leaves the
 * sub-code, success code and callback to subclasses.
 */
using Network.ClientEngine.GameClient.Handlers;

namespace Network.ClientEngine.GameClient.Social.Handlers
{
    internal abstract class SocialServerResponseHandler : EngineResponseHandler
    {
        protected SocialServerResponseHandler(int subCode, short succesResultCode) : base((byte)PlayerMessageCode.SocialServer, subCode, succesResultCode)
        {}
    }
}
