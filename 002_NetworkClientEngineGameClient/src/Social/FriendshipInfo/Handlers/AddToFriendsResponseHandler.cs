/*
 * Handles the add-to-friends reply, treating the friend-added return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToFriendsResponseHandler : FriendshipInfoResponseHandler
    {
        public AddToFriendsResponseHandler() :base( (int)SocialMessageCode.AddToFriends,(short)ClientReturnCode.FriendAdded)
        { }


        /// <summary>
        /// Returns a new CharacterData with id 0 on each read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
