/*
 * Asks the social server to add a character as a mate, sending the character's id packed inside a
 * CharacterData under the Data key.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToMatesRequest : SocialServerRequest
    {
        /// <summary>
        /// The id is taken as given, with no check for 0 or for the user's own id.
        /// </summary>
        public AddToMatesRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id goes packed inside a CharacterData under the Data key.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }

        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.AddToMates;
            }
        }
    }
}
