using Network.Data.Social;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
    /// <summary>
    /// 12.38. GetBlackListResponseHandler: Обработчик ответа - поиска по "черному списку" текущего пользователя.
    /// </summary>
    class GetBlackListResponseHandler : BlackListResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetBlackListResponseHandler() : base((int)SocialMessageCode.GetBlackList, (int)SocialErrorCode.GetBlackList)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // An empty list as the default, so a response without a payload still gives a usable
            // empty blacklist.
            get { return new ClientDataList<ShortUserInfoData>(); }
        }
    }
}
