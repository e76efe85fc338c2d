namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class SearchUsersResponseHandler : UsersInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x3e8 (1000) and treats result code 20 as success.
        /// </summary>
        public SearchUsersResponseHandler() : base(0x3e8, 20)
        { }

        protected override ClientData DefaultData
        {
            // Gives an empty list when the reply carries no users.
            get { return new ClientDataList<ShortUserInfoData>(); }
        }
    }
}
