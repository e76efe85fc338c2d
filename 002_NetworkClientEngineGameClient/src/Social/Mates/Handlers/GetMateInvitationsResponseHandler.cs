namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetMateInvitationsResponseHandler : MatesResponseHandler
    {
        /// <summary>
        /// Handles subcode 0x3fe (1022), with result code 25 meaning success.
        /// </summary>
        public GetMateInvitationsResponseHandler()
            : base(0x3fe, 25)
        { }

        protected override ClientData DefaultData
        {
            // Gives an empty invitation list when the reply has none.
            get { return new ClientDataList<FriendshipInvitementData>();  }
        }
    }
}
