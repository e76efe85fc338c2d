/*
 * Social request to leave a clan. The clan id is wrapped in ClanIdData and packed into a byte
 * array under the MessageObject key, with the LeaveClan subcode.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    class LeaveClanRequest : SocialServerRequest
    {
        public LeaveClanRequest(UInt64 clanId)
        {
            var request = new ClanIdData(clanId);
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray(request));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.LeaveClan; }
        }
    }
}
