using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    /// <summary>
    /// GetBlackListRequest: Получить "черный список" текущего пользователя.
    /// </summary>
    class GetBlackListRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="offset">Смещение итератора.</param>
        /// <param name="limit">Размер возврата.</param>
        public GetBlackListRequest(uint offset, uint limit)
        {
            // Paging reuses SearchUsersRequestData with only the offset and limit set; for
            // example, offset 20 and limit 10 asks for the third page of ten entries.
            var data = new SearchUsersRequestData() { RecordsOffset = offset, RecordsLimit = limit };
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // The subcode decides which list the shared paging payload applies to, here the
            // current user's blacklist.
            get { return (int)SocialMessageCode.GetBlackList; }
        }
    }
}
