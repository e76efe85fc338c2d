/*
 * Asks the social server to clear mates rejects. It carries no parameters, only the social code
 * and this sub-code.
 */
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    internal class ClearMatesRejectsRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public override int SubCode
        {
            get { return (int)SocialServerMessageCode.ClearMatesRejects; }
        }
    }
}
