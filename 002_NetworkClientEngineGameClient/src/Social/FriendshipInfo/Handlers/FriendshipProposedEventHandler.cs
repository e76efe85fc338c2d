/*
 * Marks the FriendshipInvitationEvent subcode for the shared friendship event handling in its base
 * class, adding nothing else.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    class FriendshipProposedEventHandler : FriendshipInfoEventHandler
    {
        public FriendshipProposedEventHandler() : base((int)SocialMessageCode.FriendshipInvitationEvent)
        {
            
        }
    }
}
