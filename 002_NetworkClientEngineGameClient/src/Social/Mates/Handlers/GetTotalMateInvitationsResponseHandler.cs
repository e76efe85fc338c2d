/*
 * Response handler for the mate invitation count, using the QuantityReceived return code.
 * DefaultData returns a new zero quantity on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
	class GetTotalMateInvitationsResponseHandler : MatesResponseHandler
	{
		public GetTotalMateInvitationsResponseHandler() : base( (int)SocialMessageCode.GetTotalMatesInvitations, (byte)ClientReturnCode.QuantityReceived )
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new QuantityData( 0 );
			}
		}
	}
}
