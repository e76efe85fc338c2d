/*
 * Gives the game client one shared entry point for the social server's friendship features:
 * invitations, friends, rejects and their totals. Each public request method builds one request
 * and sends it with the reply dispatcher as its callback. The constructor also subscribes that
 * dispatcher to the friendship response handler's static event, and a second dispatcher to the
 * friendship event handler's event. Replies reach callbacks that take a result code, while events
 * reach callbacks that take only the data.
 */
using System;
using System.Linq;
using Network.ClientEngine.GameClient.Social.FriendshipInfo.Handlers;
using Network.ClientEngine.GameClient.Social.FriendshipInfo.Requests;
using Network.ClientEngine.GameClient.Social.Requests;
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.FriendshipInfo
{
	public class FriendshipInfoManager
	{
		
    #region Singleton
		
		private static FriendshipInfoManager _instance;
		
		static FriendshipInfoManager()
		{
			Instance = new FriendshipInfoManager();
		}
		
		public static FriendshipInfoManager Instance
		{
			get { return _instance; }
			private set { _instance = value; }
		}
		
		
	#endregion
	
	#region Requests
	
	public void InviteFriend(FriendshipPropositionData data)
	{
		Send(new InviteFriendRequest(data));
	}
	
	/// <summary>
	/// from and count become the request's records offset and limit, so from 20 with count 10 asks
	/// for up to ten records starting after the first twenty.
	/// </summary>
	public void GetInvitations(uint from, uint count)
	{
		Send(new GetFriendshipInvitationsRequest(from, count));
	}
	
	public void AddToFriends(UInt64 characterId)
	{
		Send(new AddToFriendRequest(characterId));
	}
	
	public void GetFriends(uint from, uint count)
	{
		Send(new GetFriendsRequest(from, count));
	}
	
	public void RemoveFriend(UInt64 characterId)
	{
		Send(new RemoveFriendRequest(characterId));
	}
	
	public void RejectInvitation(FriendshipPropositionData data)
	{
		Send(new RejectFriendshipInvitationRequest(data));
	}
	
	public void GetRejects(uint from, uint count)
	{
		Send(new GetFriendshipRejectsRequest(from, count));
	}
	
	public void GetTotalInvitations()
	{
		Send(new GetTotalFriendshipInvitationsRequest());
	}
	
	public void GetTotalFriends()
	{
		Send(new GetTotalFriendsReques());
	}
	
	public void GetTotalRejects()
	{
		Send(new GetTotalFriendshipRejectsRequest());
	}
	
	public void ClearRejects()
	{
		Send(new ClearFriendshipRejectsRequest());
	}
	#endregion
	
	#region Callbacks
	
	/// <summary>
	/// All callbacks start as empty delegates, so both dispatchers invoke them without a null
	/// check; the two that take only data are fed by events, not by replies.
	/// </summary>
	public Action<short, CharacterData> OnInviteFriendCallback = delegate{};
	public Action<FriendshipInvitementData> OnFriendshipProposedCallback = delegate{};
	public Action<short, ShortUserInfoData[]> OnGetFriendsCallback = delegate{};
	public Action<short, FriendshipInvitementData[]> OnGetInvitationsCallback = delegate{};
	public Action<short, FriendshipInvitementData[]> OnGetRejectsCallback = delegate{};
	public Action<short, CharacterData> OnAddToFriendsCallback = delegate{};
	public Action<short, CharacterData> OnRemoveFriendCallback = delegate{};
	public Action<short, CharacterData> OnRejectInvitationCallback = delegate{};
	public Action<FriendshipInvitementData> OnFriendshipRejectedCallback = delegate{};
	public Action<short, QuantityData> OnGetTotalInvitationsCallback = delegate{};
	public Action<short, QuantityData> OnGetTotalFriendsCallback = delegate{};
	public Action<short, QuantityData> OnGetTotalRejectsCallback = delegate{};
	public Action<short> OnClearRejectsCallback = delegate{};

	#endregion

	protected FriendshipInfoManager()
	{
		FriendshipInfoResponseHandler.OnFriendshipInfoMessageReceived += OnFriendshipInfoMessageReceived;
		// This subscription covers invitations and rejections that arrive through the event
		// handler rather than as replies to a Send.
		FriendshipInfoEventHandler.OnFriendshipInfoEventReceived += OnFriendshipInfoEventReceived;
	}
	
	/// <summary>
	/// Every public request method goes through here, so every reply from these requests is routed
	/// by the same dispatcher.
	/// </summary>
	private void Send(SocialServerRequest request)
	{
		request.Send(OnFriendshipInfoMessageReceived);
	}
	
	/// <summary>
	/// Handles friendship events by subcode; both known events carry FriendshipInvitementData and
	/// are passed on without a result code, and any other subcode is only logged.
	/// </summary>
	private void OnFriendshipInfoEventReceived(int subCode, ClientData data)
	{
		switch (subCode)
		{
			case (int)SocialMessageCode.FriendshipInvitement:					
				var invitement = (FriendshipInvitementData)data;
				OnFriendshipProposedCallback(invitement);
				break;
			case (int)SocialMessageCode.FriendshipRejected:					
				var reject = (FriendshipInvitementData)data;
				OnFriendshipRejectedCallback(reject);
				break;
			default:
				GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid friendship info event {0}.",Enum.GetName(typeof(SocialMessageCode), subCode));
				break;
		}
	}
	
	/// <summary>
	/// Routes each reply to its callback by subcode and casts the payload to the type that reply
	/// carries; for example, GetTotalFriends replies answer GetTotalFriendsReques and carry
	/// QuantityData.
	/// </summary>
	private void OnFriendshipInfoMessageReceived(int subCode, short resultCode, ClientData data)
	{
		switch(subCode)
		{
			case (int)SocialMessageCode.InviteFriend:
				var character = (CharacterData)data;
				OnInviteFriendCallback(resultCode, character);
				break;
			case (int)SocialMessageCode.GetFriendshipInvitements:
				var invitements = (ClientDataList<FriendshipInvitementData>)data;
				// List payloads are copied into arrays for the callback: a null payload gives a
				// null array rather than an empty one, and a list of 3 items gives an array of 3.
				OnGetInvitationsCallback(resultCode, invitements != null ? invitements.Items.ToArray() : null);
				break;
			case (int)SocialMessageCode.AddToFriends:
				var added = (CharacterData)data;
				OnAddToFriendsCallback(resultCode, added);
				break;
			case (int)SocialMessageCode.GetFriends:
				var friends = (ClientDataList<ShortUserInfoData>)data;
				OnGetFriendsCallback(resultCode, friends != null ? friends.Items.ToArray() : null);
				break;
			case (int)SocialMessageCode.RemoveFriend:
				var removed = (CharacterData)data;
				OnRemoveFriendCallback(resultCode, removed);
				break;
			case (int)SocialMessageCode.RejectFriendshipInvitation:
				var rejected = (CharacterData)data;
				OnRejectInvitationCallback(resultCode, rejected);
				break;
			case (int)SocialMessageCode.GetFriendshipRejects:
				var rejects = (ClientDataList<FriendshipInvitementData>)data;
				OnGetRejectsCallback(resultCode, rejects != null ? rejects.Items.ToArray() : null);
				break;
			case (int)SocialMessageCode.GetTotalFriendshipInvitements:					
				var totalInvitations = (QuantityData)data;
				OnGetTotalInvitationsCallback(resultCode, totalInvitations);
				break;
			case (int)SocialMessageCode.GetTotalFriendshipRejects:					
				var totalRejects = (QuantityData)data;
				OnGetTotalRejectsCallback(resultCode, totalRejects);
				break;
			case (int)SocialMessageCode.ClearFriendshipRejects:					
				// Clearing rejects returns no payload, so only the result code is passed on.
				OnClearRejectsCallback(resultCode);
				break;
			case (int)SocialMessageCode.GetTotalFriends:					
				var totalFriends = (QuantityData)data;
				OnGetTotalFriendsCallback(resultCode, totalFriends);
				break;
			default:
				// Enum.GetName yields null for a subcode with no SocialMessageCode member, and the
				// log then shows an empty name.
				GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug("Invalid friendship info command {0}.",Enum.GetName(typeof(SocialMessageCode), subCode));
				break;
		}
	}
}

}
