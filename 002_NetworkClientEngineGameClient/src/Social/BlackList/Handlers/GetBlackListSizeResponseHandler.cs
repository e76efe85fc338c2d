/*
 * Response handler for the black list size, using the QuantityReceived return code. DefaultData
 * returns a new zero quantity on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
	class GetBlackListSizeResponseHandler : BlackListResponseHandler
	{
		public GetBlackListSizeResponseHandler() : base((int)SocialMessageCode.GetBlackListSize, (byte)ClientReturnCode.QuantityReceived)
		{

		}

		protected override ClientData DefaultData
		{
			get
			{ 
				return new QuantityData( 0 );
			}
		}
	}
}
