/*
 * Asks the social server for a page of friendship invitations, sending the offset and limit in a
 * SearchUsersRequestData.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetFriendsFriendshipInvitationsRequest : SocialServerRequest
    {
        public GetFriendsFriendshipInvitationsRequest(ulong offset, ulong count)
        {
            // The ulong arguments are narrowed to uint by explicit casts, so callers must keep
            // them within the uint range.
            SearchUsersRequestData message = new SearchUsersRequestData
            {
                RecordsOffset = (uint)offset,
                RecordsLimit = (uint)count
            };
            // Packed under the Data key like every other request payload.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                // The subcode is a raw number, unaffected by changes to the message enum.
                return 0x3f0;
            }
        }
    }
}
