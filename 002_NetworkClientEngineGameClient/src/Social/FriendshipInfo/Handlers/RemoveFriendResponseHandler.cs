/*
 * Handles the remove-friend response. When the response has no data, the callback receives a
 * CharacterData built with 0 instead of null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    internal class RemoveFriendResponseHandler : FriendshipInfoResponseHandler
    {
        public RemoveFriendResponseHandler()
            : base((int)SocialServerMessageCode.RemoveFriend, (short)ResultCode.RemovedFriendSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new CharacterData(0);
            }
        }
    }
}
