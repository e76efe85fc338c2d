using Network.Data.CityBuilder;
using Network.Data.Common;
using Network.ClientEngine.GameClient;

namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Handlers
{
    /// <summary>
    /// 11.7. UpdateUserUnitsInfoResponseHandler ic. Обработчик запроса для обновления информации о юнитах.
    /// </summary>
    class UpdateUserUnitsInfoResponseHandler : MilitaryInfoResponseHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public UpdateUserUnitsInfoResponseHandler() : 
                    base((int)CityBuilderMessageCode.UpdateUserUnitsInfo, (int)CityBuilderErrorCode.UpdateUserUnitsInfo)
        { }
    }
}
