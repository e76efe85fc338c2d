/*
 * Handles the reply to clearing friendship rejects, counting the rejects-cleared return code as
 * the successful outcome of this request.
 */
namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class ClearFriendshipRejectsResponseHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// It has no default data.
        /// </summary>
        public ClearFriendshipRejectsResponseHandler() : base((int)SocialMessageCode.ClearFriendshipRejects, (short)ClientReturnCode.RejectsCleared)
        { }
    }
}
