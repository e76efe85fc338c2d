using Network.Data.Social;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    /// <summary>
    /// 12.19. InviteFriendResponseHandler: Обработчик ответа - запроса на добавление в друзья выбранного пользователя.
    /// </summary>
    class InviteFriendResponseHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public InviteFriendResponseHandler() : base((int)SocialMessageCode.InviteFriend, (int)SocialErrorCode.InviteFriend)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // The fallback is a character id of 0, so the cast to CharacterData in the manager
            // holds even when the response is empty.
            get { return new CharacterData(0); }
        }
    }
}
