/*
 * Handles the response listing pending friendship invitements. It supplies an empty invitement
 * list when the response has no data parameter.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    internal class GetFriendshipInvetementsResponseHandler : FriendshipInfoResponseHandler
    {
        public GetFriendshipInvetementsResponseHandler()
            : base((int)SocialServerMessageCode.GetFriendshipInvitements, (short)ResultCode.GetFriendInvitementsSucceed)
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
