/*
 * Handles the dissolve-clan response. When the response carries no data, the callback receives a
 * ClanIdData built with 0 instead of null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class DissolveClanResponseHandler : ClansResponseHandler
    {
        public DissolveClanResponseHandler()
            : base((int)SocialServerMessageCode.DissolveClan, (short)ResultCode.DissolveClanSucceed)
        {
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClanIdData(0);
            }
        }
    }
}
