/*
 * Social request for the mate count; it adds no parameters, so only the GetTotalMates subcode
 * identifies it.
 */
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    class GetTotalMatesRequest : SocialServerRequest
    {
        public GetTotalMatesRequest()
        {

        }

        public override int SubCode
        {
            get { return (int)SocialMessageCode.GetTotalMates; }
        }
    }
}
