/*
 * Asks the social server for a page of clan invitations, packing the offset and limit into a
 * SearchClanRequestData under the Data key.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetClansInvitationsRequest : SocialServerRequest
    {
        /// <summary>
        /// This version takes ulong arguments, unlike the uint version of the same name in the
        /// Requests namespace. Both send the same subcode.
        /// </summary>
        public GetClansInvitationsRequest(ulong offset, ulong count)
        {
            SearchClanRequestData message = new SearchClanRequestData() { RecordsOffset = offset, RecordsLimit = count };

            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }

        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetClansInvitations;
            }
        }
    }
}
