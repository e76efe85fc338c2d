/*
 * Handles the current-user-statistics response. It supplies an empty UserStatisticsData when the
 * response carries no data, so listeners never receive null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.UsersInfo.Handlers
{
    internal class GetCurrentUserStatisticsResponseHandler : UsersInfoResponseHandler
    {
        public GetCurrentUserStatisticsResponseHandler()
            : base((int)SocialServerMessageCode.GetCurrentUserStatistics, (short)ResultCode.GetCurrentUserStatisticsSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new UserStatisticsData();
            }
        }
    }
}
