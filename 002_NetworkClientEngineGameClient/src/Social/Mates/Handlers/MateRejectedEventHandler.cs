/*
 * Routes the mate-invitation-rejected event to the callback shared by all mates event handlers.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal class MateRejectedEventHandler : MatesEventHandler
    {
        public MateRejectedEventHandler()
            : base((int)SocialServerMessageCode.MateInvitationRejectedEvent)
        {
        }
    }
}
