/*
 * Handles a mates reply with a literal subcode and success code. Its default data is a new, empty
 * list of short user records.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetMatesResponseHandler : MatesResponseHandler
    {
        public GetMatesResponseHandler() : base(0x3f4, 0x19)
        { }

        protected override ClientData DefaultData
        {
            get { return new ClientDataList<ShortUserInfoData>(); }
        }
    }
}
