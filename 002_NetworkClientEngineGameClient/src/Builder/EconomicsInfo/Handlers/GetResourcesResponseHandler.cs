using Network.Data.CityBuilder;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Handlers
{
    /// <summary>
    /// GetResourcesResponseHandler: Обработчик ответа - ресурсы текущего пользователя.
    /// </summary>
    class GetResourcesResponseHandler : EconomicsInfoResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetResourcesResponseHandler() : base((int)CityBuilderMessageCode.GetResources, (int)CityBuilderErrorCode.GetResources)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // A new UserResourcesData with its default values is the fallback when the server
            // sends no resources.
            get { return new UserResourcesData(); }
        }
    }
}
