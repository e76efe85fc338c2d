/*
 * Handles the create-clan response. When the response carries no data, the callback receives an
 * empty ClanData instead of null.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class CreateClanResponseHandler : ClansResponseHandler
    {
        public CreateClanResponseHandler()
            : base((int)SocialServerMessageCode.CreateClan, (short)ResultCode.CreateClanSucceed)
        {
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClanData();
            }
        }
    }
}
