using System;
using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    /// <summary>
    /// 12.37. RemoveFromBlackListRequest: Удалить из "черного списка".
    /// </summary>
    class RemoveFromBlackListRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="userCharacterId">Id персонажа пользователя.</param>
        public RemoveFromBlackListRequest(UInt64 userCharacterId)
        {
            // The character id is packed as CharacterData, the same shape that add-to-blacklist
            // uses, so both commands share one payload format.
            var data = new CharacterData(userCharacterId);
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // Only the subcode tells this request apart from AddToBlackListRequest, because the
            // payload shape is the same.
            get { return (int)SocialMessageCode.RemoveFromBlackList; }
        }
    }
}
