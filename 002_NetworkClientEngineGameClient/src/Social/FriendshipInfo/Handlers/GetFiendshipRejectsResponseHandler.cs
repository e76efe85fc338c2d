/*
 * Handles the response listing friendship rejects. It supplies an empty invitement list when there
 * is no data, so listeners never get null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    internal class GetFiendshipRejectsResponseHandler : FriendshipInfoResponseHandler
    {
        public GetFiendshipRejectsResponseHandler()
            : base((int)SocialServerMessageCode.GetFriendshipRejects, (short)ResultCode.GetFriendRejectsSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<FriendshipInvitementData>();
            }
        }
    }
}
