using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    /// <summary>
    /// 12.18. GetFriendsRequest: Получить список друзей текущего пользователя.
    /// </summary>
    class GetFriendsRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="offset">Смещение итератора.</param>
        /// <param name="limit">Размер возврата.</param>
        public GetFriendsRequest(uint offset, uint limit)
        {
            // The same paging payload as the blacklist and invitations requests: RecordsOffset
            // skips that many friends and RecordsLimit caps how many come back.
            var data = new SearchUsersRequestData() { RecordsOffset = offset, RecordsLimit = limit };
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // The reply is routed by this subcode to the GetFriends case in FriendshipInfoManager.
            get { return (int)SocialMessageCode.GetFriends; }
        }
    }
}
