/*
 * Asks the social server to put one character on the user's black list, sending the character's
 * id.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    using GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToBlackListRequest : SocialServerRequest
    {
        public AddToBlackListRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id goes packed inside a CharacterData under the Data key.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // The subcode is a raw number, not an enum member, so renumbering
                // SocialMessageCode does not change what this request sends.
                return 0x3ec;
            }
        }
    }
}
