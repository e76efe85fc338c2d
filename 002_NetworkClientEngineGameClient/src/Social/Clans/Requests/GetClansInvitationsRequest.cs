namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetClansInvitationsRequest : SocialServerRequest
    {
        /// <summary>
        /// Offset and count page through the invitations, for example offset 20, count 10 asks for
        /// records 21 to 30.
        /// </summary>
        public GetClansInvitationsRequest(uint offset, uint count)
        {
            SearchClanRequestData message = new SearchClanRequestData
            {
                RecordsOffset = offset,
                RecordsLimit = count
            };
            // Packed under the Data key like every other request payload.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // The same subcode as the overload in the Handlers namespace.
                return (int)SocialMessageCode.GetClansInvitations;
            }
        }
    }
}
