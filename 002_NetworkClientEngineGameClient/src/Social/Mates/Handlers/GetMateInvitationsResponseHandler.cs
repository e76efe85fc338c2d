/*
 * Handles the mate-invitations reply and counts the invitations-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetMateInvitationsResponseHandler : MatesResponseHandler
    {
        public GetMateInvitationsResponseHandler()
            : base((int)SocialMessageCode.GetMatesInvitations, (short)ClientReturnCode.InvitationsReceived)
        { }

        /// <summary>
        /// Returns a new, empty list of invitation records on every read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new ClientDataList<FriendshipInvitementData>();  }
        }
    }
}
