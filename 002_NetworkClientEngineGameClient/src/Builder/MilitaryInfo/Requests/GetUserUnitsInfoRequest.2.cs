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
                // 0x3e9 is 1001, the case MilitaryInfoManager maps to the units-info callback.
                return 0x3e9;
            }
        }
    }

}
