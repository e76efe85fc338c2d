/*
 * Handles the add-to-black-list reply, with the black-user-added return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToBlackListResponseHandler : BlackListResponseHandler
    {
        /// <summary>
        /// Matches the AddToBlackList case.
        /// </summary>
        public AddToBlackListResponseHandler() : base((int)SocialMessageCode.AddToBlackList, (short)ClientReturnCode.BlackUserAdded)
        { }

        /// <summary>
        /// Returns a fresh CharacterData built with id 0, the type BlackListManager's add case
        /// casts the payload to.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
