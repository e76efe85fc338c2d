/*
 * Asks the social server how many friendship invitations there are. It sends no payload, only the
 * subcode.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetTotalFriendshipInvitationsRequest : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetTotalFriendshipInvitements;
            }
        }
    }
}
