namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetClanMembersResponseHandler : ClansResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x413 (1043), with 0x31 (49) as success.
        /// </summary>
        public GetClanMembersResponseHandler() : base(0x413, 0x31)
        { }

        protected override ClientData DefaultData
        {
            // Gives an empty member list when the reply has none.
            get { return new ClientDataList<ShortUserInfoData>(); }
        }
    }

}
