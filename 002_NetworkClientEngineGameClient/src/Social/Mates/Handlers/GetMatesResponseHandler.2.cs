/*
 * Response handler for the mate list, tied to the GetMates subcode and the MatesReceived return
 * code. DefaultData builds a new empty list.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
	class GetMatesResponseHandler : MatesResponseHandler
	{
		public GetMatesResponseHandler() : base((int)SocialMessageCode.GetMates, (byte)ClientReturnCode.MatesReceived)
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClientDataList<ShortUserInfoData>();
			}
		}
	}
}
