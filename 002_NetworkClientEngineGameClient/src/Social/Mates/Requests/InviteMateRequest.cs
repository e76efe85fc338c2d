namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class InviteMateRequest : SocialServerRequest
    {
        /// <summary>
        /// The proposition is packed whole and sent unchanged.
        /// </summary>
        public InviteMateRequest(FriendshipPropositionData data)
        {
            this.Parameters.Add((byte) 28, NetworkDataPacker.ToByteArray(data));
        }
        public override int SubCode
        {
            get
            {
                // 0x3fb is 1019 in the social code space.
                return 0x3fb;
            }
        }
    }


}
