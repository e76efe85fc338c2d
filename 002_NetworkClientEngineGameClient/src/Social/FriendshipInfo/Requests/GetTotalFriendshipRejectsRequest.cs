/*
 * Requests the total number of friendship rejects from the social server. It sends no parameters
 * beyond the codes.
 */
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    internal class GetTotalFriendshipRejectsRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public override int SubCode
        {
            get { return (int)SocialServerMessageCode.GetTotalFriendshipRejects; }
        }
    }
}
