/*
 * Gives the game client one shared entry point for user lookups on the social server: the current
 * user's statistics, another character's statistics and user search. Requests are sent with the
 * reply dispatcher as their callback. The constructor also subscribes that dispatcher to the
 * users-info response handler's static event, so replies reach the public callback chosen by
 * subcode.
 */
using System;
using System.Linq;
using Network.ClientEngine.GameClient.Social.UsersInfo.Handlers;
using Network.ClientEngine.GameClient.Social.UsersInfo.Requests;
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.UsersInfo
{
	public class UsersInfoManager
	{
		
	#region Singleton
		
		private static UsersInfoManager _instance;
		
		static UsersInfoManager()
		{
			Instance = new UsersInfoManager();
		}
		
		public static UsersInfoManager Instance
		{
			get { return _instance; }
			private set { _instance = value; }
		}
		
	#endregion
	
	#region Requests
	
	public void GetCurrentUserStatistics()
	{
		Send(new GetCurrentUserStatisticsRequest());
	}
	
	public void GetUserStatistics(UInt64 characterId)
	{
		Send(new GetUserStatisticsRequest(characterId));
	}
	
	public void SearchUsers(SearchUsersRequestData parameters)
	{
		Send(new SearchUsersRequest(parameters));
	}
	#endregion
	
	#region Callbacks
	
	public Action<short, UserStatisticsData> OnGetCurrentUserStatisticsCallback = delegate{};
	public Action<short, UserSocialData> OnGetUserStatisticsCallback = delegate{};
	/// <summary>
	/// Callbacks start as empty delegates; the two statistics callbacks take different payload
	/// types, UserStatisticsData for the current user and UserSocialData for another character.
	/// </summary>
	public Action<short, ShortUserInfoData[]> OnSearchUsersCallback = delegate{};

	#endregion

	protected UsersInfoManager()
	{
		UsersInfoResponseHandler.OnUnitsInfoMessageReceived += OnUsersInfoMessageReceived;
	}
	
	private void Send(SocialServerRequest request)
	{
		request.Send(OnUsersInfoMessageReceived);
	}
	
	private void OnUsersInfoMessageReceived(int subCode, short resultCode, ClientData data)
	{
		switch(subCode)
		{
			case (int)SocialMessageCode.GetCurrentUserStatistics:
				var currentStatistics = (UserStatisticsData)data;
				OnGetCurrentUserStatisticsCallback(resultCode, currentStatistics);
				break;
			case (int)SocialMessageCode.GetUserStatistics:
				var userStatistics = (UserSocialData)data;
				OnGetUserStatisticsCallback(resultCode, userStatistics);
				break;
			case (int)SocialMessageCode.SearchUsers:
				var users = (ClientDataList<ShortUserInfoData>)data;
				// A null search payload reaches the callback as a null array; otherwise the found
				// users are copied into a new array.
				OnSearchUsersCallback(resultCode, users != null ? users.Items.ToArray() : null);
				break;
			default:
				GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid units info command {0}.",Enum.GetName(typeof(SocialMessageCode), subCode));
				break;
		}
	}
}

}
