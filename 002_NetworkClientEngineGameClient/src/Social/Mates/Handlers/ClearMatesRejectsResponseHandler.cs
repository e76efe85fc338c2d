/*
 * Handles the clear-mates-rejects response. It has no DefaultData override, so a response without
 * data arrives as null.
 */
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal class ClearMatesRejectsResponseHandler : MatesResponseHandler
    {
        public ClearMatesRejectsResponseHandler()
            : base((int)SocialServerMessageCode.ClearMatesRejects, (short)ResultCode.ClearMatesRejectsRequestSucceed)
        {}
    }
}
