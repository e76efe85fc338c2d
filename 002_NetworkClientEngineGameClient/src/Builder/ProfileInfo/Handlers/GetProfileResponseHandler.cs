/*
 * Profile response handler tied to the GetProfile subcode and the ProfileIReceived return code,
 * with no default data of its own.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Handlers
{
	class GetProfileResponseHandler : ProfileInfoResponseHandler
	{
		public GetProfileResponseHandler() : base( (int)BuilderMessageCode.GetProfile, (byte)ClientReturnCode.ProfileIReceived )
		{

		}
	}
}
