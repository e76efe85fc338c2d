namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToMatesRequest : SocialServerRequest
    {
        /// <summary>
        /// Asks to add the character with the given id as a mate.
        /// </summary>
        public AddToMatesRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id goes packed inside a CharacterData under key 28.
            this.Parameters.Add((byte) 28, NetworkDataPacker.ToByteArray(message));
        }

        public override int SubCode
        {
            get
            {
                // 0x3ff is 1023 in the social code space.
                return 0x3ff;
            }
        }
    }
}
