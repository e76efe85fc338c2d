/*
 * Response handler for the count of rejected mate invitations, tied to the GetTotalMatesRejects
 * subcode and the QuantityReceived return code. DefaultData returns a new zero quantity.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    class GetTotalMatesRejectsResponseHandler : MatesResponseHandler
    {
        public GetTotalMatesRejectsResponseHandler() : base((int)SocialMessageCode.GetTotalMatesRejects, (byte)ClientReturnCode.QuantityReceived)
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
