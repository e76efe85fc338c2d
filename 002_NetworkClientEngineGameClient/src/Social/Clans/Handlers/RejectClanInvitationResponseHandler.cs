/*
 * Handles the reject-clan-invitation response. When the response has no data parameter, the
 * callback gets a ClanIdData built with 0 instead of null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class RejectClanInvitationResponseHandler : ClansResponseHandler
    {
        public RejectClanInvitationResponseHandler()
            : base((int)SocialServerMessageCode.RejectClanInvitation, (short)ResultCode.RejectClanInvitationSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new ClanIdData(0);
            }
        }
    }
}
