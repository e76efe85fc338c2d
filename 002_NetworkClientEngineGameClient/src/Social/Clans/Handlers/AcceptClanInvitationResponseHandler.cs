namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class AcceptClanInvitationResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x411 (1041), with 0x30 (48) as success.
        /// </summary>
        public AcceptClanInvitationResponseHandler() : base(0x411, 0x30)
        { }

        protected override ClientData DefaultData
        {
            // Clan id 0 stands in when the reply carries no clan.
            get { return new ClanIdData(0); }
        }
    }
}
