/*
 * Asks the social server for a page of desired clans. The offset and limit go in a
 * SearchClanRequestData, the same payload type the clan-invitation requests use.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetDesiredClansRequest : SocialServerRequest
    {
        /// <summary>
        /// The uint arguments are stored in RecordsOffset and RecordsLimit without checks, so a
        /// count of 0 is sent as 0.
        /// </summary>
        public GetDesiredClansRequest(uint offset, uint count)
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
                // Its total comes back on subcode 0x41b.
                return (int)SocialMessageCode.GetDesiredClans;
            }
        }
    }

}
