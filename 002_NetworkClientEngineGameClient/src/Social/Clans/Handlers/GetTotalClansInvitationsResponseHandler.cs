/*
 * Handles the reply with the total number of clan invitations, counting the quantity-received
 * return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetTotalClansInvitationsResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches the total clan invitations request.
        /// </summary>
        public GetTotalClansInvitationsResponseHandler() : base((int)SocialMessageCode.GetTotalClansInvitations, (short)ClientReturnCode.QuantityReceived)
        { }

        /// <summary>
        /// Returns a new QuantityData holding 0 on each read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new QuantityData(0); }
        }
    }
}
