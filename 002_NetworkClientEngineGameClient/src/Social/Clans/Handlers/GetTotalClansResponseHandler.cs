namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;

    internal class GetTotalClansResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Result code 0x23 (35) counts as success for every total-count clan reply.
        /// </summary>
        public GetTotalClansResponseHandler() : base(0x40c, 0x23)
        { }

        protected override ClientData DefaultData
        {
            // A zero count stands in when the reply carries no quantity.
            get { return new QuantityData(0); }
        }
    }
}
