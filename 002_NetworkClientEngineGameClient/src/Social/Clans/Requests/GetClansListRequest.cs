/*
 * Social request that searches clans by name and pages through the results with an offset and a
 * record limit.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
	class GetClansListRequest : SocialServerRequest
    {
        public GetClansListRequest(String name, UInt32 offset, UInt32 count)
        {
            var clanObj = new SearchClanRequestData();
            clanObj.Name = name;
            // Name, offset and count are copied into the search object without any check, so
            // callers decide what empty or zero values mean.
            clanObj.RecordsOffset = offset;
            clanObj.RecordsLimit = count;
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray( clanObj ));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.GetClans; }
        }
    }
}
