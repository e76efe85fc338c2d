namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RemoveMateResponseHandler : MatesResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x402 (1026), with result code 40 as success.
        /// </summary>
        public RemoveMateResponseHandler() : base(0x402, 40)
        { }

        protected override ClientData DefaultData
        {
            // Character id 0 stands in when the reply names no character.
            get { return new CharacterData(0); }
        }
    }
}
