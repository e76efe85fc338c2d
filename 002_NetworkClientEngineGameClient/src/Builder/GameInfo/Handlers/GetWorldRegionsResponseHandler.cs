/*
 * Handles the get-world-regions response. It supplies an empty world-region list when the response
 * has no data parameter, so the manager gets an empty array instead of null.
 */
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
    internal class GetWorldRegionsResponseHandler : GameInfoResposeHandler
    {
        public GetWorldRegionsResponseHandler()
            : base((int) CityBuilderMessageCode.GetWorldRegions,
                   (short) ResultCode.GetWorldRegionsSucceed)
        { }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<WorldRegionData>();
            }
        }
    }
}
