/*
 * Builder request that sends a full ProfileData object under the UpdateProfile subcode.
 */
using Network.Data.Common;
using Network.Data.CityBuilder;
using Network.ClientEngine.GameClient.Builder.Requests;

namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Requests
{
	class UpdateProfileRequest : BuilderServerRequest
    {
        public UpdateProfileRequest(ProfileData data)
        {
            // The whole profile is packed into one byte array under the single MessageObject
            // parameter key.
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray( data ));
        }

        public override int SubCode
        {
            get { return (int)BuilderMessageCode.UpdateProfile; }
        }
    }
}
