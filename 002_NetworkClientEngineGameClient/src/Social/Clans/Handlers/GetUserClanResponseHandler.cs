using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// Handles the user clan reply. Its default is an empty ClanData.
    /// </summary>
    internal class GetUserClanResponseHandler : ClansResponseHandler
    {
        public GetUserClanResponseHandler() : base(SubCodes.Clans.GetUserClan, (short)ClientReturnCode.ClanDataReceived)
        {
        }

        protected override ClientData DefaultData
        {
            get { return new ClanData(); }
        }
    }
}
