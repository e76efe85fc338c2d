/*
 * Asks the social server to invite a mate, packing the caller's FriendshipPropositionData under
 * the Data key.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class InviteMateRequest : SocialServerRequest
    {
        public InviteMateRequest(FriendshipPropositionData data)
        {
            // The proposition is packed unchanged; nothing here fills in or checks its fields.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(data));
        }
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.InviteMate;
            }
        }
    }


}
