using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;

namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    /// <summary>
    /// 12.40. GetBlackListSizeRequest: Получить общее число пользователей в "черном списке" текущего пользователя. 
    /// </summary>
    class GetBlackListSizeRequest : SocialServerRequest
    {
        /// <summary>
        /// Game code.
        /// </summary>
        public override int SubCode
        {
            // No parameters are added; the server answers for the current user, so only the
            // subcode is sent.
            get { return (int)SocialMessageCode.GetTotalBlackList; }
        }
    }
}
