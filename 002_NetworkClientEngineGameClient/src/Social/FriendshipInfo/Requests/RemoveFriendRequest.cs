/*
 * Social request to remove a friend. The character id is wrapped in CharacterData and packed into
 * a byte array under the MessageObject key, with the RemoveFriend subcode.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    class RemoveFriendRequest : SocialServerRequest
    {
        public RemoveFriendRequest(UInt64 characterId)
        {
            var data = new CharacterData(characterId);
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray(data));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.RemoveFriend; }
        }
    }
}
