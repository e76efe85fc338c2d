/*
 * Social request to join a clan that sends the clan id and an invitation message, packed together
 * as one object.
 */
using Network.Data.Common;
using Network.Data.Social;
using System;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    class EnterClanRequest : SocialServerRequest
    {
        public EnterClanRequest(UInt64 clanId, String message)
        {
            var member = new ClanMemberInvitationData();
            member.ClanId = clanId;
            member.InvitationMessage = message;
            // Clan id and message are packed into one byte array under MessageObject, and neither
            // is checked here.
            Parameters.Add((byte)NetworkParameterCode.MessageObject, NetworkDataPacker.ToByteArray(member));
        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.EnterClan; }
        }
    }
}
