using Network.Data.Social;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    /// <summary>
    /// Обработчик ответа - общее число отклоненных запросов на добавление в друзья текущему пользователю.
    /// </summary>
    class GetTotalFriendshipRejectsResponsetHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetTotalFriendshipRejectsResponsetHandler() : base((int)SocialMessageCode.GetTotalFriendshipRejects, (int)SocialErrorCode.GetTotalFriendshipRejects)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // A zero count stands in when the response carries no data of its own, so the callback
            // always receives a QuantityData rather than null.
            get { return new QuantityData(0); }
        }
    }
}
