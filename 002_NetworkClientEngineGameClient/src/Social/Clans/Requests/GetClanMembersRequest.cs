using System;
using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    /// <summary>
    /// 13.4. GetClanMembersRequest: Получить список членов клана.
    /// </summary>
    class GetClanMembersRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="clanId">ID запрашиваемого клана.</param>
        /// <param name="offset">Смещение итератора</param>
        /// <param name="limit">Размер возврата.</param>
        public GetClanMembersRequest(UInt64 clanId, uint offset, uint limit)
        {
            // The clan id sits next to the paging fields in one payload, so a single request pages
            // through the members of one clan.
            var data = new SearchClanMembersRequestData(){ClanId = clanId, RecordsOffset = offset, RecordsLimit = limit };
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }


        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // The subcode picks the clan-members command; the shared payload shape alone does not
            // identify it.
            get { return (int)SocialMessageCode.GetClanMembers; }
        }
    }
}
