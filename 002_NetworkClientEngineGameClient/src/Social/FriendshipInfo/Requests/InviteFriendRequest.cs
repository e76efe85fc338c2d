/*
 * Friend invitation request: the caller's FriendshipPropositionData is serialized by
 * NetworkDataPacker into the Data parameter at construction and sent with the InviteFriend
 * subcode.
 */
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    internal class InviteFriendRequest : SocialServerRequest
    {
        public InviteFriendRequest(FriendshipPropositionData data)
        {
            Parameters.Add(ParameterCode.Data, NetworkDataPacker.ToByteArray(data));
        }

        public override int SubCode
        {
            get
            {
                return SubCodes.Social.InviteFriend;
            }
        }
    }
}
