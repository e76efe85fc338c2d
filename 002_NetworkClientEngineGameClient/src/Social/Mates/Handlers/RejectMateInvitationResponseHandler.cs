/*
 * Handles the reject-mate-invitation response. When the response has no data parameter, the
 * callback receives a CharacterData built with 0 instead of null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal class RejectMateInvitationResponseHandler : MatesResponseHandler
    {
        public RejectMateInvitationResponseHandler()
            : base((int)SocialServerMessageCode.RejectMateInvitation, (short)ResultCode.RejectMateInvitationRequestSucceed)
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
