namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToFriendRequest : SocialServerRequest
    {
        /// <summary>
        /// Asks to add the character with the given id as a friend.
        /// </summary>
        public AddToFriendRequest(ulong characterId)
        {
            CharacterData message = new CharacterData(characterId);
            // The id goes packed inside a CharacterData under key 28.
            this.Parameters.Add((byte) 28, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // 0x3f2 is 1010, the subcode AddToFriendsResponseHandler matches.
                return 0x3f2;
            }
        }
    }
    

}
