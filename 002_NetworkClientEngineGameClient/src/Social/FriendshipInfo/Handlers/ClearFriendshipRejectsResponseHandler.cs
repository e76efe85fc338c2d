namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Data.Common;

    internal class ClearFriendshipRejectsResponseHandler : FriendshipInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 0x3f9 (1017) with result code 36; it has no default data.
        /// </summary>
        public ClearFriendshipRejectsResponseHandler() : base(0x3f9, 36)
        { }
    }
}
