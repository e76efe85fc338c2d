/*
 * Asks the social server to add a character as a friend, sending the character's id inside a
 * CharacterData.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToFriendRequest : SocialServerRequest
    {
        /// <summary>
        /// Any ulong is accepted, including 0. The id is not checked here before it is packed.
        /// </summary>
        public AddToFriendRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id goes packed inside a CharacterData under the Data key.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // The subcode AddToFriendsResponseHandler matches.
                return (int)SocialMessageCode.AddToFriends;
            }
        }
    }
    

}
