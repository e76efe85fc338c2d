/*
 * Mate removal request: the character id is wrapped in a CharacterData, serialized by
 * NetworkDataPacker into the Data parameter at construction, and sent under the RemoveMate
 * subcode.
 */
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    internal class RemoveMateRequest : SocialServerRequest
    {
        public RemoveMateRequest(ulong characterId)
        {
            var characterData = new CharacterData(characterId);
            
            Parameters.Add(ParameterCode.Data, NetworkDataPacker.ToByteArray(characterData));
        }

        public override int SubCode
        {
            get
            {
                return SubCodes.Mates.RemoveMate;
            }
        }
    }
}
