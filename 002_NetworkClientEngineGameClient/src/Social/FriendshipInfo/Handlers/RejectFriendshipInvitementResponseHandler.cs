/*
 * Response handler for rejecting a friendship invitation, using the InvitationRejected return
 * code. DefaultData returns a new CharacterData with id zero on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    class RejectFriendshipInvitementResponseHandler : FriendshipInfoResponseHandler
    {
        public RejectFriendshipInvitementResponseHandler() : base((int)SocialMessageCode.RejectFriendshipInvitement, (byte)ClientReturnCode.InvitationRejected)
        {
            
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new CharacterData(0);
            }
        }
    }
}
