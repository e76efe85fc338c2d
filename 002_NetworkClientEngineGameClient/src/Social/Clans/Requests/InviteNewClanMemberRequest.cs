/*
 * Builds a request inviting a character into a clan. The clan id, the character id and the message
 * are packed into one ClanMemberInvitationData object.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    internal class InviteNewClanMemberRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public InviteNewClanMemberRequest(ulong clanId, ulong memberCharacterId, string invitationMessage)
        {
            var newMemberData = new ClanMemberInvitationData()
                                    {
                                        ClanId = clanId,
                                        InvitationMessage = invitationMessage,
                                        UserCharacterId = memberCharacterId
                                    };

            // The invitation travels serialized as bytes under the Data parameter, the same key
            // the response handlers unpack.
            Parameters.Add((byte)MessageParameterCode.Data, NetworkDataPacker.ToByteArray(newMemberData));
        }

        public override int SubCode
        {
            get {  return (int)SocialServerMessageCode.InviteNewClanMember; }
        }
    }
}
