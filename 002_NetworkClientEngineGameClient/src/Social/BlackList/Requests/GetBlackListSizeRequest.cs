/*
 * Asks the social server for the size of the black list. It adds no payload and identifies itself
 * with a literal subcode.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetBlackListSizeRequest : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                return 0x402;
            }
        }
    }
}
