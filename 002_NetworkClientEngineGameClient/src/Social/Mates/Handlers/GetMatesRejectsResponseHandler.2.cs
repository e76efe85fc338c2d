/*
 * Response handler for rejected mate invitations, tied to the GetMatesRejects subcode and the
 * RejectsReceived return code. DefaultData builds a new empty list.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
	class GetMatesRejectsResponseHandler : MatesResponseHandler
	{
		public GetMatesRejectsResponseHandler() : base((int)SocialMessageCode.GetMatesRejects, (byte)ClientReturnCode.RejectsReceived)
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClientDataList<FriendshipInvitementData>();
			}
		}
	}
}
