/*
 * Handles the user-statistics reply, with the statistics-received return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetUserStatisticsResponseHandler : UsersInfoResponseHandler
    {
        public GetUserStatisticsResponseHandler() : base((int)SocialMessageCode.GetUserStatistics, (short)ClientReturnCode.StatisticsReceived)
        { }

        /// <summary>
        /// Returns a new UserSocialData on every read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new UserSocialData(); }
        }
    }
}
