namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AddToBlackListResponseHandler : BlackListResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x3f4 (1012), the AddToBlackList case, with 0x1f (31) as success.
        /// </summary>
        public AddToBlackListResponseHandler() : base(0x3f4, 0x1f)
        { }

        protected override ClientData DefaultData
        {
            // Character id 0 stands in when the reply names no character.
            get { return new CharacterData(0); }
        }
    }
}
