using Network.Data.CityBuilder;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
    /// <summary>
    /// GetUnitsTypesInfoResponseHandler: Обработчик ответа - информация о типах юнитов.
    /// </summary>
    class GetUnitsTypesInfoResponseHandler : GameInfoResposeHandler
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public GetUnitsTypesInfoResponseHandler() : base((int)CityBuilderMessageCode.GetUnitsTypesInfo, (int)CityBuilderErrorCode.GetUnitsTypesInfo)
        { }

        /// <summary>
        /// Дата по умолчанию.
        /// </summary>
        protected override ClientData DefaultData
        {
            // An empty list of unit types when the response has no payload, never null.
            get { return new ClientDataList<UnitTypeData>(); }
        }
    }
}
