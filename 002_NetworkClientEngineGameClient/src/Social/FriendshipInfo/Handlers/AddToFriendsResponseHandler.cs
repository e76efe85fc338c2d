namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Data.Common;

    internal class AddToFriendsResponseHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x3f2 (1010), with result code 29 as success.
        /// </summary>
        public AddToFriendsResponseHandler() :base( 0x3f2,29)
        { }


        protected override ClientData DefaultData
        {
            // Character id 0 stands in when the reply carries no character.
            get { return new CharacterData(0); }
        }
    }
}
