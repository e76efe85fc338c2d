using Network.Data.Social;
using Network.Data.Common;
using Network.Common;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    /// <summary>
    /// Обработчик ответа - общее число запросов на добавление в друзья текущему пользователю.
    /// </summary>
    class GetTotalFriendshipPropositionsResponseHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetTotalFriendshipPropositionsResponseHandler() : base((int)SocialMessageCode.GetTotalFriendshipInvitements, (int)ClientReturnCode.QuantityReceived)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // Returns a zero count when the response has no payload; the manager casts this value
            // to QuantityData, so the type must stay the same.
            get { return new QuantityData(0); }
        }
    }
}
