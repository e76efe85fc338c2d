/*
 * Response handler for the clan list, tied to the GetClans subcode and the ClansListReceived
 * return code. DefaultData builds a new empty ClanData list on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    class GetClansResponseHandler : ClansResponseHandler
    {
        public GetClansResponseHandler() : base((int)SocialMessageCode.GetClans, (byte)ClientReturnCode.ClansListReceived)
        {

        }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<ClanData>();
            }
        }
    }
}
