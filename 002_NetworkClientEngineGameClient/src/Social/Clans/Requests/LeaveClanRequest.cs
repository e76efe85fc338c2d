/*
 * Asks the social server to take a character out of its clan, sending the id packed inside a
 * CharacterData.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class LeaveClanRequest : SocialServerRequest
    {
        public LeaveClanRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // The subcode is a raw number, so it does not follow changes to the message enum.
                return 0x42f;
            }
        }
    }
}
