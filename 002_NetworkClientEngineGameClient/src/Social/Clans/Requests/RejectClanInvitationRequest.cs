/*
 * Clan-invitation rejection request: the clan id and message are packed into a
 * ClanInvitationRejectData, serialized by NetworkDataPacker and stored under ParameterCode.Data,
 * then sent with the RejectClanInvitation subcode.
 */
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    internal class RejectClanInvitationRequest : SocialServerRequest
    {
        public RejectClanInvitationRequest(ulong clanId, string message)
        {
            var data = new ClanInvitationRejectData(clanId, message);
            
            Parameters.Add(ParameterCode.Data, NetworkDataPacker.ToByteArray(data));
        }

        public override int SubCode
        {
            get { return SubCodes.Clans.RejectClanInvitation; }
        }
    }
}
