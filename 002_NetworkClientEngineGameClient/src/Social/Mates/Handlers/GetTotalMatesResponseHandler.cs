/*
 * Response handler for the mate count, tied to the GetTotalMates subcode and the QuantityReceived
 * return code. DefaultData returns a new zero quantity on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
	class GetTotalMatesResponseHandler : MatesResponseHandler
    {
        public GetTotalMatesResponseHandler() : base((int)SocialMessageCode.GetTotalMates, (byte)ClientReturnCode.QuantityReceived)
        {
            
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new QuantityData(0);
            }
        }
    }
}
