namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Data.Social;

    /// <summary>
    /// Takes no payload; only the subcode is sent.
    /// </summary>
    internal class GetTotalFriendsReques : SocialServerRequest
    {
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.GetTotalFriends;
            }
        }
    }
}
