/*
 * Singleton front end for economics queries to the builder server: the public methods send
 * requests, and each reply becomes a typed callback. One private method receives both the server's
 * responses, through the static hook on the economics response handler, and local send failures,
 * which ClientRequest.Send reports to the callback passed to it. That method then dispatches on
 * the sub-code. The callbacks start as no-op lambdas, so they can be invoked without null checks,
 * and callers replace them to receive results.
 */
using System;

namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo
{
    public class EconomicsInfoManager
    {
        public static EconomicsInfoManager Instance { get; private set; }

        static EconomicsInfoManager()
        {
            Instance = new EconomicsInfoManager();
        }

        #region Actions
        /// <summary>
        /// Assign these to receive results; when a send fails, the result code is CannotSendRequest
        /// and the data argument is null.
        /// </summary>
        public Action<short, Data.CityBuilder.UserResourcesData> OnGetResourcesCallback = (resultCode, data) => { };
        public Action<short, Data.Common.Economics.PriceListData> OnGetPriceListCallback = (resultCode, data) => { };
        #endregion

        #region RequestSenders

        public void GetResources()
        {
            Send(new Requests.GetResourcesRequest());
        }

        public void GetPriceList()
        {
            Send(new Requests.GetPriceListRequest());
        }

        #endregion

        private EconomicsInfoManager()
        {
            // The private constructor runs once, from the static constructor, so this one instance
            // adds one subscription to the shared hook.
            Handlers.EconomicsInfoResponseHandler.OnEconomicsInfoMessageReceived +=
                                OnEconomicsInfoMessageReceived;
        }
        
        private void Send(Builder.Requests.BuilderServerRequest request)
        {
            request.Send(OnEconomicsInfoMessageReceived);
        }

        private void OnEconomicsInfoMessageReceived(int subCode, short resultCode,
                                                    Data.Common.ClientData data)
        {
            switch (subCode)
            {
                case (int)Data.CityBuilder.CityBuilderMessageCode.GetResources:
                    // A direct cast, so the payload must be the type that matches this sub-code;
                    // null data from a failed send passes through as null.
                    var userResources = (Data.CityBuilder.UserResourcesData)data;
                    OnGetResourcesCallback(resultCode, userResources);
                    break;
                case (int)Data.CityBuilder.CityBuilderMessageCode.GetPriceList:
                    var priceList = (Data.Common.Economics.PriceListData)data;
                    OnGetPriceListCallback(resultCode, priceList);
                    break;
                default:
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid economics info command {0}.", Enum.GetName(typeof(Data.CityBuilder.CityBuilderMessageCode), subCode));
                    break;
            }
        }
    }
}
