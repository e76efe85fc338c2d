using Network.Data.Social;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// 13.20. GetClansInvitationsResponseHandler:
    /// Обработчик ответа - итератора по приглашениям, которые текущий пользователь получил в кланы.
    /// </summary>
    class GetClansInvitationsResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetClansInvitationsResponseHandler() : base((int)SocialMessageCode.GetClansInvitations, (int)SocialErrorCode.GetClansInvitations)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // An empty list rather than null, so callers can call Items.ToArray() on a response
            // without a payload and get zero invitations.
            get { return new ClientDataList<ClanInvitationData>(); }
        }
    }
}
