namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RemoveClanMemberResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x415 (1045), with result code 50 as success.
        /// </summary>
        public RemoveClanMemberResponseHandler() : base(0x415, 50)
        { }

        protected override ClientData DefaultData
        {
            // Character id 0 stands in when the reply names no member.
            get { return new CharacterData(0); }
        }

    }

}
