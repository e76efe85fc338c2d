/*
 * Builds a user-search request. The caller's SearchUsersRequestData is serialized whole into the
 * Data parameter, so the search criteria are set before construction.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.UsersInfo.Requests
{
    internal class SearchUsersRequest : Network.ClientEngine.GameClient.Social.Requests.SocialServerRequest
    {
        public SearchUsersRequest(SearchUsersRequestData data)
        {
            Parameters.Add((byte)MessageParameterCode.Data, NetworkDataPacker.ToByteArray(data));    
        }

        public override int SubCode
        {
            get {  return (int)SocialServerMessageCode.SearchUsers; }
        }
    }
}
