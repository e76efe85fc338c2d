using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    /// <summary>
    /// An absent payload becomes an empty invitation list.
    /// </summary>
    internal class GetFiendshipRejectsResponseHandler : FriendshipInfoResponseHandler
    {
        public GetFiendshipRejectsResponseHandler()
            : base((int)SocialServerMessageCode.GetTotalFriendshipRejects, (short)ResultCode.GetTotalFriendRejectsSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new ClientDataList<FriendshipInvitementData>();
            }
        }
    }
}
