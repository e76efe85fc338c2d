using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    /// <summary>
    /// GetFriendshipInvitationsRequest: Получить список запросов на добавление в друзья текущему пользователю.
    /// </summary>
    class GetFriendshipInvitationsRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="offset">Смещение итератора.</param>
        /// <param name="limit">Размер возврата.</param>
        public GetFriendshipInvitationsRequest(uint offset, uint limit)
        {
            // Incoming friendship invitations are paged with the shared search payload; offset 0
            // and limit 50 returns at most the first fifty.
            var data = new SearchUsersRequestData() { RecordsOffset = offset, RecordsLimit = limit };
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // Uses the GetFriendshipInvitements code, which the manager maps to
            // OnGetInvitationsCallback.
            get { return (int)SocialMessageCode.GetFriendshipInvitements; }
        }
    }
}
