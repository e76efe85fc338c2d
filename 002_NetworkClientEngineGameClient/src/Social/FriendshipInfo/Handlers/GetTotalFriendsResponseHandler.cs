/*
 * Response handler for the friend count, tied to the GetTotalFriends subcode and the
 * QuantityReceived return code. DefaultData returns a new zero quantity on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    class GetTotalFriendsResponseHandler : FriendshipInfoResponseHandler
    {
        public GetTotalFriendsResponseHandler() : base((int)SocialMessageCode.GetTotalFriends, (byte)ClientReturnCode.QuantityReceived)
        {
            
        }

        protected override ClientData DefaultData
        {
            get { return new QuantityData(0); }
        }
    }
}
