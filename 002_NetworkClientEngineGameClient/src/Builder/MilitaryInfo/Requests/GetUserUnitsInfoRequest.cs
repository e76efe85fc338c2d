/*
 * Requests the current user's unit information from the builder server. It sends no parameters,
 * only the builder-server code and this sub-code.
 */
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Requests
{
    internal class GetUserUnitsInfoRequest : Network.ClientEngine.GameClient.Builder.Requests.BuilderServerRequest
    {
        public override int SubCode
        {
            get { return (int)CityBuilderMessageCode.GetUserUnitsInfo; }
        }
    }
}
