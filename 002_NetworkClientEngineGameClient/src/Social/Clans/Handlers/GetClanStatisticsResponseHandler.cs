/*
 * Response handler for clan statistics, tied to the GetClanStatistics subcode and the
 * StatisticsReceived return code. DefaultData builds a new, empty ClanStatisticsData on every
 * read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    class GetClanStatisticsResponseHandler : ClansResponseHandler
    {
        public GetClanStatisticsResponseHandler() : base((int)SocialMessageCode.GetClanStatistics, (byte)ClientReturnCode.StatisticsReceived)
        {

        }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClanStatisticsData();
            }
        }
    }
}
