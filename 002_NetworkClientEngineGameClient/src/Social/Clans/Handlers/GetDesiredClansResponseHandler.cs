/*
 * Handles the desired-clans response. It supplies an empty list of clan invitations when the
 * response carries no data parameter.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    internal class GetDesiredClansResponseHandler : ClansResponseHandler
    {
        public GetDesiredClansResponseHandler()
            : base((int)SocialServerMessageCode.GetDesiredClans, (short)ResultCode.GetDesiredClansSucceed)
        {
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<ClanInvitationData>();
            }
        }
    }
}
