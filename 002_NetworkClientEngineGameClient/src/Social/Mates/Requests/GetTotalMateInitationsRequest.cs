/*
 * Requests the total number of mate invitations from the social server, using the
 * GetTotalInvitements sub-code and no parameters.
 */
using Network.Data.Login;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    internal class GetTotalMateInitationsRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public override int SubCode
        {
            get { return (int)SocialServerMessageCode.GetTotalInvitements; }
        }
    }
}
