using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    /// <summary>
    /// 12.19. RejectFriendshipInvitationRequest: Отклонить запрос на добавление в друзья.
    /// </summary>
    class RejectFriendshipInvitationRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="data">Информация о запросе.</param>
        public RejectFriendshipInvitationRequest(FriendshipPropositionData data)
        {
            // Packs the caller's FriendshipPropositionData unchanged into the BinaryData
            // parameter.
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }
        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // The manager expects CharacterData in the reply for this subcode and casts it to that
            // type.
            get { return (int)SocialMessageCode.RejectFriendshipInvitation; }
        }
    }
}
