/*
 * Asks the builder server for the user's unit information without adding a payload. The reply is
 * matched by GetUserUnitsInfoResponseHandler, which uses the same subcode.
 */
namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Requests
{
    using Network.ClientEngine.GameClient.Builder.Requests;

    using Network.Data.CityBuilder;

    internal class GetUserUnitsInfoRequest : BuilderServerRequest
    {
        public override int SubCode
        {
            get
            {
                // The case MilitaryInfoManager maps to the units-info callback.
                return (int)CityBuilderMessageCode.GetUnitsInfo;
            }
        }
    }

}
