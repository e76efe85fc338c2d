namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    internal class GetTotalMatesRejectsRequest : SocialServerRequest
    {
        /// <summary>
        /// Takes no payload; 0x405 is 1029.
        /// </summary>
        public override int SubCode
        {
            get
            {
                return 0x405;
            }
        }
    }
}
