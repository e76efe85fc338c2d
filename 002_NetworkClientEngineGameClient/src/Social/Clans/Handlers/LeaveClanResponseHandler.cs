using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// Handles leave clan replies. Its success result code is 50.
    /// </summary>
    internal class LeaveClanResponseHandler : ClansResponseHandler
    {
        public LeaveClanResponseHandler() : base(SubCodes.Clans.LeaveClan, 50)
        {
        }
    }
}
