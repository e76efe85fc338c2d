namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetTotalUserClansInvitationsResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x412 (1042), with 0x23 (35) as success.
        /// </summary>
        public GetTotalUserClansInvitationsResponseHandler()
            : base(0x412, 0x23)
        { }

        protected override ClientData DefaultData
        {
            // A zero count stands in when the reply carries none.
            get { return new QuantityData(0); }
        }
    }

}
