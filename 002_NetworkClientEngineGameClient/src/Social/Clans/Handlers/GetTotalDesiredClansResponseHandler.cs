/*
 * Handles the total-desired-clans reply, treating the quantity-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetTotalDesiredClansResponseHandler : ClansResponseHandler
    {
        public GetTotalDesiredClansResponseHandler() : base((int)SocialMessageCode.GetTotalDesiredClans, (short)ClientReturnCode.QuantityReceived)
        { }

        /// <summary>
        /// Returns a new QuantityData of 0 on every read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new QuantityData(0); }
        }
    }
}
