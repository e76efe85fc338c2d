/*
 * Base for social-server requests. Code is fixed here, so each subclass defines only its sub-code
 * and parameters.
 */
using Network.ClientEngine.GameClient.Requests;

namespace Network.ClientEngine.GameClient.Social.Requests
{
    internal abstract class SocialServerRequest : ClientRequest
    {
        public override byte Code
        {
            get { return (byte)PlayerMessageCode.SocialServer; }
        }

        protected SocialServerRequest()
        {}
    }
}
