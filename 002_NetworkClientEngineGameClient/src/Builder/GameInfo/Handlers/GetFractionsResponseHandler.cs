/*
 * Handles the get-fractions response, pairing its sub-code with the success result code and
 * supplying an empty fraction list when the response carries no data.
 */
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
    internal class GetFractionsResponseHandler : GameInfoResposeHandler
    {
        public GetFractionsResponseHandler()
            : base((int) CityBuilderMessageCode.GetFractions, (short) ResultCode.GetFractionsSucceed)
        { }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<FractionData>();
            }
        }
    }
}
