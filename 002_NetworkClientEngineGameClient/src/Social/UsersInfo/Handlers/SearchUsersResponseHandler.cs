/*
 * Handles the user-search reply and counts the users-list-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class SearchUsersResponseHandler : UsersInfoResponseHandler
    {
        public SearchUsersResponseHandler() : base((int)SocialMessageCode.SearchUsers, (short)ClientReturnCode.UsersListReceived)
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
