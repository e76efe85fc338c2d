/*
 * Social request to withdraw a wish to join a clan. The clan id is wrapped in ClanIdData and
 * packed under the MessageObject key, with the RevokeDesiredClan subcode.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
	class RevokeDesiredClanRequest : SocialServerRequest
    {
        public RevokeDesiredClanRequest(UInt64 clanId)
        {
            var request = new ClanIdData(clanId);
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray( request ) );
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.RevokeDesiredClan; }
        }
    }
}
