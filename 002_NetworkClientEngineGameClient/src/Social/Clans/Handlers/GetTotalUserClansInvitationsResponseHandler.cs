/*
 * Handles the reply with the total number of clan invitations for the user, with the
 * quantity-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetTotalUserClansInvitationsResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x412 (1042).
        /// </summary>
        public GetTotalUserClansInvitationsResponseHandler()
            : base(0x412, (short)ClientReturnCode.QuantityReceived)
        { }

        /// <summary>
        /// Returns a fresh QuantityData holding 0 each time it is read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new QuantityData(0); }
        }
    }

}
