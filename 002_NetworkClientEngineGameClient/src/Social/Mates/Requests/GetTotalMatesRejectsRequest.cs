/*
 * Asks the social server for the total number of mate rejects under the GetTotalMatesRejects
 * subcode.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetTotalMatesRejectsRequest : SocialServerRequest
    {
        /// <summary>
        /// Takes no payload.
        /// </summary>
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetTotalMatesRejects;
            }
        }
    }
}
