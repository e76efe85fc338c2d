using System;
using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    /// <summary>
    /// 13.14. AcceptClanInvitationRequest: Принять приглашение в клан.
    /// </summary>
    class AcceptClanInvitationRequest : SocialServerRequest
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="clanId">Id клана.</param>
        public AcceptClanInvitationRequest(UInt64 clanId)
        {
            // The clan id travels wrapped in ClanIdData and packed into the single BinaryData
            // parameter that the server reads for this subcode.
            var data = new ClanIdData(clanId);
            Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
        }

        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // This subcode selects the accept-invitation command on the social server and must
            // match the handler that processes the reply.
            get { return (int)SocialMessageCode.AcceptClanInvitation; }
        }
    }
}
