/*
 * Builder-server request whose subcode comes from the caller, so one class serves several
 * game-info queries; the subcode is fixed once constructed.
 */
using Network.ClientEngine.GameClient.Builder.Requests;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Requests
{
    internal class GameInfoRequest : BuilderServerRequest
    {
        private readonly int mSubCode;

        public GameInfoRequest(int subCode)
        {
            mSubCode = subCode;
        }

        public override int SubCode
        {
            get { return mSubCode; }
        }
    }
}
