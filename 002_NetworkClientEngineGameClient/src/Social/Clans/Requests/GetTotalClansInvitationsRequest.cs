namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetTotalClansInvitationsRequest : SocialServerRequest
    {
        /// <summary>
        /// Takes no payload; 0x40f is 1039.
        /// </summary>
        public override int SubCode
        {
            get
            {
                return 0x40f;
            }
        }
    }
}
