namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;

    internal class GetTotalDesiredClansResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x41b (1051), with 0x23 (35) as success.
        /// </summary>
        public GetTotalDesiredClansResponseHandler() : base(0x41b, 0x23)
        { }

        protected override ClientData DefaultData
        {
            // A zero count stands in when the reply carries none.
            get { return new QuantityData(0); }
        }
    }
}
