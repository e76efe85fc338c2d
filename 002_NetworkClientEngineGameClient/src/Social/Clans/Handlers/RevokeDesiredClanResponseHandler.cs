namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RevokeDesiredClanResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x41c (1052), with 0x36 (54) as success.
        /// </summary>
        public RevokeDesiredClanResponseHandler() : base(0x41c, 0x36)
        { }

        protected override ClientData DefaultData
        {
            // Clan id 0 stands in when the reply carries no clan.
            get { return new ClanIdData(0); }
        }
    }
}
