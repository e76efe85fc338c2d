/*
 * Social request for the user's private clan; it adds no parameters, so only the
 * GetUserPrivateClan subcode identifies it.
 */
using Network.Data.Common;
using Network.Data.Social;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    class GetUserPrivateClanRequest : SocialServerRequest
    {
        public GetUserPrivateClanRequest()
        {

        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.GetUserPrivateClan; }
        }
    }
}
