namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetUserStatisticsResponseHandler : UsersInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x3ea (1002), with 0x15 (21) as the success code.
        /// </summary>
        public GetUserStatisticsResponseHandler() : base(0x3ea, 0x15)
        { }

        protected override ClientData DefaultData
        {
            // Empty statistics stand in when the reply carries none.
            get { return new UserSocialData(); }
        }
    }
}
