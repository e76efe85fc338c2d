/*
 * Social request to remove a member from a clan. The clan id and the member's character id are
 * packed together as one ClanMemberData under the MessageObject key, with the RemoveClanMember
 * subcode.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    class RemoveClanMemberRequest : SocialServerRequest
    {
        public RemoveClanMemberRequest(UInt64 clanId, UInt64 userCharacterId)
        {
            var member = new ClanMemberData(clanId, userCharacterId);
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray(member));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.RemoveClanMember; }
        }
    }
}
