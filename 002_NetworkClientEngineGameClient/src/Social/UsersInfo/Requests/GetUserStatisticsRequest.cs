namespace Network.ClientEngine.GameClient.Social.UsersInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Common;

    internal class GetUserStatisticsRequest : SocialServerRequest
    {
        /// <summary>
        /// Asks for the statistics of the character with the given id.
        /// </summary>
        public GetUserStatisticsRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id is sent packed inside a CharacterData under key 28.
            this.Parameters.Add((byte) 28, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // 0x3ea is 1002; GetCurrentUserStatisticsRequest uses 1001 instead.
                return 0x3ea;
            }
        }
    }
}
