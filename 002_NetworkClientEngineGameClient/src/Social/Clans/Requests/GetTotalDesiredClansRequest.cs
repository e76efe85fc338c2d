using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
	/// <summary>
	/// 13.34. GetTotalDesiredClansRequest: Получить общее число потенциальных недавно созданных кланов.
	/// </summary>
	class GetTotalDesiredClansRequest : SocialServerRequest
    {
		/// <summary>
		/// No payload: the server works out the count on its own, so only the subcode is sent.
		/// </summary>
		public GetTotalDesiredClansRequest()
		{

		}	
		
		/// <summary>
        /// Game code
        /// </summary>
        public override int SubCode 
		{
            get{ return (int)SocialMessageCode.GetTotalDesiredClansRequest; }
        }
    }
}
