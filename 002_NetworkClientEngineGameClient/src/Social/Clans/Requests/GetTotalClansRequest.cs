/*
 * Requests the total clan count from the social server. It carries no parameters, only the social
 * code and this sub-code.
 */
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    internal class GetTotalClansRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public override int SubCode
        {
            get { return (int)SocialServerMessageCode.GetTotalClans; }
        }
    }
}
