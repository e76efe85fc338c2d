namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetTotalClansResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// The quantity result code counts as success for every total-count clan reply.
        /// </summary>
        public GetTotalClansResponseHandler() : base((int)SocialMessageCode.GetTotalClans, (short)ClientReturnCode.QuantityReceived)
        { }

        protected override ClientData DefaultData
        {
            // A zero count stands in when the reply carries no quantity.
            get { return new QuantityData(0); }
        }
    }
}
