/*
 * Social request for a page of rejected mate invitations under the GetMatesRejects subcode.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
	class GetMatesRejectsRequest : SocialServerRequest
    {
        public GetMatesRejectsRequest(UInt32 offset, UInt32 limit)
        {
            var data = new SearchUsersRequestData();
            // Only the record offset and record limit of the user search data are set; the object
            // is packed under the MessageObject key.
            data.RecordsOffset = offset;
            data.RecordsLimit = limit;
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray( data ));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.GetMatesRejects; }
        }
    }
}
