using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// Handles the user clan reply. Its success result code is 44, and its default is an empty
    /// ClanData.
    /// </summary>
    internal class GetUserClanResponseHandler : ClansResponseHandler
    {
        public GetUserClanResponseHandler() : base(SubCodes.Clans.GetUserClan, 44)
        {
        }

        protected override ClientData DefaultData
        {
            get { return new ClanData(); }
        }
    }
}
