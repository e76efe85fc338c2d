/*
 * Asks the social server for one character's statistics. The reply is matched by
 * GetUserStatisticsResponseHandler, which uses the same subcode.
 */
namespace Network.ClientEngine.GameClient.Social.UsersInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetUserStatisticsRequest : SocialServerRequest
    {
        /// <summary>
        /// Any ulong id is accepted, including 0, and it is packed without a check.
        /// </summary>
        public GetUserStatisticsRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id is sent packed inside a CharacterData under the Data key.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetUserStatistics;
            }
        }
    }
}
