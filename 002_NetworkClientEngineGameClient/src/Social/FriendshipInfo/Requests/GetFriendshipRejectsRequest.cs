/*
 * Social request for a page of rejected friendship invitations under the
 * GetFriendshipInvitementsRejects subcode. It reuses the user search data type but sets only the
 * record offset and record limit, leaving every other search field at its default, and packs the
 * object under the MessageObject key.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    class GetFriendshipRejectsRequest : SocialServerRequest
    {
        public GetFriendshipRejectsRequest(UInt32 offset, UInt32 limit)
        {
            var data = new SearchUsersRequestData();
            data.RecordsOffset = offset;
            data.RecordsLimit = limit;

            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray(data));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.GetFriendshipInvitementsRejects; }
        }
    }
}
