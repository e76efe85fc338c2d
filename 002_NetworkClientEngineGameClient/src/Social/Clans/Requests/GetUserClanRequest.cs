/*
 * Asks the social server for the user's clan, identified only by the GetUserClan subcode.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetUserClanRequest : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                // Takes no payload.
                return (int)SocialMessageCode.GetUserClan;
            }
        }
    }
}
