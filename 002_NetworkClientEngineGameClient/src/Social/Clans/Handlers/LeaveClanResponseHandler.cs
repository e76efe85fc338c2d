/*
 * Handles the LeaveClan reply, with MemberRemoved as its success code; it sets no DefaultData of
 * its own.
 */
using Network.Common;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// Handles leave clan replies.
    /// </summary>
    internal class LeaveClanResponseHandler : ClansResponseHandler
    {
        public LeaveClanResponseHandler() : base(SubCodes.Clans.LeaveClan, (short)ClientReturnCode.MemberRemoved)
        {
        }
    }
}
