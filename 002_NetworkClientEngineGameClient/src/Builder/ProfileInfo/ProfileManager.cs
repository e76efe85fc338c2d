/*
 * Gives the game client one shared entry point for reading and completing the player's profile on
 * the city-builder server. Each public request method builds a request and sends it with the
 * private dispatcher as its reply callback, and the constructor also subscribes that dispatcher to
 * the profile response handler's static event. The dispatcher picks a public callback by subcode,
 * so callers should assign callbacks before sending.
 */
using System;
using Network.ClientEngine.GameClient.Builder.ProfileInfo.Handlers;
using Network.ClientEngine.GameClient.Builder.ProfileInfo.Requests;
using Network.ClientEngine.GameClient.Builder.Requests;
using Network.Common;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.ProfileInfo
{
	public class ProfileManager
	{
		
    #region Singleton
		
		private static ProfileManager _instance;
		
		static ProfileManager()
		{
			Instance = new ProfileManager();
		}
		
		public static ProfileManager Instance
		{
			get { return _instance; }
			private set { _instance = value; }
		}
		
		
	#endregion
	
	#region Requests
	
	public void GetProfile()
	{
		Send(new GetProfileRequest());
	}
	
	public void CompleteProfile(ProfileData data)
	{
		Send(new UpdateProfileRequest(data));
	}
	#endregion
	
	#region Callbacks
	
	/// <summary>
	/// Both callbacks start as empty delegates, so the dispatcher can invoke them without a null
	/// check.
	/// </summary>
	public Action<short, ProfileData> OnGetProfileCallback = delegate{};
	public Action<short> OnCompleteProfileCallback = delegate{};

	#endregion

	protected ProfileManager()
	{
		ProfileInfoResponseHandler.OnProfileInfoMessageReceived += OnProfileInfoMessageReceived;
	}
	
	private void Send(BuilderServerRequest request)
	{
		request.Send(OnProfileInfoMessageReceived);
	}
	
	private void OnProfileInfoMessageReceived(int subCode, short resultCode, ClientData data)
	{
		switch(subCode)
		{
			case (int)CityBuilderMessageCode.GetProfile:
				// A null payload casts to a null profile and is passed on with the result code.
				var profile = (ProfileData)data;
				OnGetProfileCallback(resultCode, profile);
				break;
			case (int)CityBuilderMessageCode.CompleteProfile:
				OnCompleteProfileCallback(resultCode);
				break;
			default:
				GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid profile info command {0}.",Enum.GetName(typeof(CityBuilderMessageCode), subCode));
				break;
		}
	}
}

}
