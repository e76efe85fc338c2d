/*
 * Asks the social server for the total number of clan invitations. The reply is handled by
 * GetTotalClansInvitationsResponseHandler, which uses the same subcode.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetTotalClansInvitationsRequest : SocialServerRequest
    {
        /// <summary>
        /// Takes no payload.
        /// </summary>
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetTotalClansInvitations;
            }
        }
    }
}
