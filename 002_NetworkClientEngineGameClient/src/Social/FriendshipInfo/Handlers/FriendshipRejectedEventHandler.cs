namespace Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers
{
    using Network.Data.Common;

    internal class FriendshipRejectedEventHandler : FriendshipInfoEventHandler
    {
        /// <summary>
        /// Fires on server event 0x3f0 (1008).
        /// </summary>
        public FriendshipRejectedEventHandler() : base(0x3f0)
        { }
    }
}
