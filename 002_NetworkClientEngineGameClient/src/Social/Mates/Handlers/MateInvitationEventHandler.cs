/*
 * Marks the MateInvitation subcode for the shared mates event handling in its base class.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
	class MateInvitationEventHandler : MatesEventHandler
    {

        public MateInvitationEventHandler() : base((int)SocialMessageCode.MateInvitation)
        {
            
        }

    }
}
