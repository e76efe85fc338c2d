using System.Collections.Generic;
using Network.Data.CityBuilder;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Builder.Requests;

namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Requests
{
    /// <summary>
    /// 11.7. UpdateUserUnitsInfoRequest: Запрос для обновления информации о юнитах.
    /// </summary>
    class UpdateUserUnitsInfoRequest : BuilderServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="info">Информация о юнитах.</param>
        public UpdateUserUnitsInfoRequest(IEnumerable<UserUnitsInfoData> info)
        {
            // The units are copied into a ClientDataList so the whole collection is packed as one
            // BinaryData payload; an empty sequence sends an empty list.
            var data = new ClientDataList<UserUnitsInfoData>();
            data.Items.AddRange(info);
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            get { return (int)CityBuilderMessageCode.UpdateUserUnitsInfo; }
        }
    }
}
