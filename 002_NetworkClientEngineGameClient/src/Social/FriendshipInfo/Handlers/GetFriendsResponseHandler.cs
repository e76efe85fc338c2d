/*
 * Response handler for the friend list, tied to the GetFriends subcode and the FriendsReceived
 * return code. DefaultData builds a new empty ShortUserInfoData list.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
	class GetFriendsResponseHandler : FriendshipInfoResponseHandler
	{
		public GetFriendsResponseHandler() : base( (int)SocialMessageCode.GetFriends, (byte)ClientReturnCode.FriendsReceived )
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClientDataList<ShortUserInfoData>( );
			}
		}
	}
}
