/*
 * Handles the economics price-list reply, matched by the GetPriceList subcode with PricesReceived
 * as the success code, and reports through the shared economics delegate.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Common.Economics;

namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Handlers
{
    /// <summary>
    /// Handles the price list reply.
    /// </summary>
    internal class GetPriceListResponseHandler : EconomicsInfoResponseHandler
    {
        public GetPriceListResponseHandler()
            : base(SubCodes.Economics.GetPriceList, (short)ClientReturnCode.PricesReceived)
        {
        }

        /// <summary>
        /// Each read returns a new empty PriceListData, so no two uses share one default instance.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new PriceListData(); }
        }
    }
}
