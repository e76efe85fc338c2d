/*
 * Asks the social server for the statistics of the current user. It adds no payload, so only the
 * subcode is sent.
 */
namespace Network.ClientEngine.GameClient.Social.UsersInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetCurrentUserStatisticsRequest : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetCurrentUserStatistics;
            }
        }
    }
}
