/*
 * Asks the builder server for the user's profile. It adds no payload, so only the GetProfile
 * subcode is sent.
 */
namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Requests
{
    using Network.ClientEngine.GameClient.Builder.Requests;
    using Network.Data.CityBuilder;

    internal class GetProfileRequest : BuilderServerRequest
    {
        public override int SubCode
        {
            get
            {
                return (int)CityBuilderMessageCode.GetProfile;
            }
        }
    }
}
