/*
 * Handles the response to the request for the user's private clan. It supplies an empty ClanData
 * when the response has no data.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class GetUserPrivateClanResponseHandler : ClansResponseHandler
    {
        public GetUserPrivateClanResponseHandler()
            : base((int)SocialServerMessageCode.GetUserPrivateClan, (short)ResultCode.GetUserPrivateClanSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new ClanData();
            }
        }
    }
}
