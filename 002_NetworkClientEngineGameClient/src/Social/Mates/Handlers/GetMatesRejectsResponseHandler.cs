/*
 * Handles a mates reply identified by a literal subcode and success code. Its default data is a
 * new, empty list of invitation records.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetMatesRejectsResponseHandler : MatesResponseHandler
    {
        public GetMatesRejectsResponseHandler()
            : base(0x3f6, 0x19)
        { }

        protected override ClientData DefaultData
        {
            get { return new ClientDataList<FriendshipInvitementData>(); }
        }
    }
}
