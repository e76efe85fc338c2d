using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;
namespace Network.ClientEngine.GameClient.Social.Mates.Requests
{
	/// <summary>
	/// 12.22. RejectMateInvitationRequest: Отклонить запрос на добавление в мейты.
	/// </summary>
	class RejectMateInvitationRequest : SocialServerRequest
    {
		/// <summary>
		/// Конструктор. 
		/// </summary>
		/// <param name="data">data</param>
		public RejectMateInvitationRequest(FriendshipPropositionData data)
		{
			// The caller's proposition data is packed as given, with no checks on the client side,
			// so its fields must already identify the invitation.
			Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
		}	
		
		/// <summary>
        /// Game code
        /// </summary>
        public override int SubCode 
		{
            // The payload is identical to friendship rejection; only this subcode tells the server
            // it is a mate invitation.
            get{ return (int)SocialMessageCode.RejectMateInvitation; }
        }
    }
}
