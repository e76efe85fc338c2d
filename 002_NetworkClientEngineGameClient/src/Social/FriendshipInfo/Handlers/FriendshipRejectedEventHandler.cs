/*
 * Listens for the friendship-rejected event pushed by the social server.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class FriendshipRejectedEventHandler : FriendshipInfoEventHandler
    {
        public FriendshipRejectedEventHandler() : base((int)SocialMessageCode.FriendshipRejected)
        { }
    }
}
