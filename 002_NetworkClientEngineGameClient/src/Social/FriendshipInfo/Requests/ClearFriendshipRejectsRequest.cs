/*
 * Social-server request carrying only the ClearFriendshipRejects subcode; it adds no parameters of
 * its own.
 */
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    internal class ClearFriendshipRejectsRequest : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                return SubCodes.Social.ClearFriendshipRejects;
            }
        }
    }
}
