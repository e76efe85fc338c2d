namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;

    internal class GetTotalClansInvitationsResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x40f (1039), the total clan invitations request.
        /// </summary>
        public GetTotalClansInvitationsResponseHandler() : base(0x40f, 0x23)
        { }

        protected override ClientData DefaultData
        {
            // A zero count stands in when the reply carries none.
            get { return new QuantityData(0); }
        }
    }
}
