/*
 * Handles the reply to accepting a clan invitation, with the invitation-accepted return code as
 * success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AcceptClanInvitationResponseHandler : ClansResponseHandler
    {
        public AcceptClanInvitationResponseHandler() : base((int)SocialMessageCode.AcceptClanInvitation, (short)ClientReturnCode.InvitationAccepted)
        { }

        /// <summary>
        /// Returns a new ClanIdData holding id 0 on every read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new ClanIdData(0); }
        }
    }
}
