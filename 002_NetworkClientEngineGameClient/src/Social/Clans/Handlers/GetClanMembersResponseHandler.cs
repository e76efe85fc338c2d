/*
 * Handles the clan-members reply and counts the members-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetClanMembersResponseHandler : ClansResponseHandler
    {
        public GetClanMembersResponseHandler() : base((int)SocialMessageCode.GetClanMembers, (short)ClientReturnCode.MembersReceived)
        { }

        /// <summary>
        /// Returns a new, empty list of short user records on each read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new ClientDataList<ShortUserInfoData>(); }
        }
    }

}
