/*
 * Tracks login state for social networks and coordinates save-data, leaderboard and achievement
 * round trips through HCSDKWrapper, turning its per-network callbacks into single aggregated
 * events. Update polls until the SDK is ready and the device is online, then Init subscribes to
 * the wrapper's observers once, and on a later frame, after a countdown, starts logins. Each
 * batched request records the networks it waits on in a list. Each callback removes its network,
 * and when the list empties the combined result is raised on a public Observer. Logout callbacks
 * also remove networks from the score and achievement lists, so those pending batches still
 * complete.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class SocialNetworksManager : MonoBehaviour
{
	/// <summary>
	/// Weak reference, so the static accessor does not hold the component alive; Instance returns
	/// null once it is cleared or its target is gone.
	/// </summary>
	private static WeakReference self = null;

	/// <summary>
	/// Last reported login result per network. Networks never reported are absent and count as
	/// logged out in IsLoggedIn and CheckMainNetwork.
	/// </summary>
	private Dictionary<SocialNetwork.Type, bool> loginStatus = new Dictionary<SocialNetwork.Type, bool>();
	/// <summary>
	/// Networks with a login in progress. While this list is non-empty, ActivateNetwork and
	/// DeactivateNetwork do nothing; login and logout callbacks remove their network from it.
	/// </summary>
	private List<SocialNetwork.Type> loginQueue = new List<SocialNetwork.Type>();

	/// <summary>
	/// Set once Init has subscribed to the wrapper. It separates that one-time subscription from
	/// the later countdown, and OnLoginComplete finishes startup only when it is set.
	/// </summary>
	private bool waitNetworkConnection;

    /// <summary>
    /// Raised by CheckNullConnection when no login is queued and no network reports a successful
    /// login.
    /// </summary>
    private readonly Observer nullConectionDetectObserver = new Observer();
    public Observer NullConectionDetectObserver {
        get { return nullConectionDetectObserver; }
    }

    /// <summary>
    /// Counts down from stupidTime seconds, but only on frames where TryToInit reaches Init, that
    /// is, when the SDK is ready, startup has not finished and the device is online.
    /// </summary>
    private float stupudTimer;
    private float stupidTime = 5f;
	/// <summary>
	/// Ensures the countdown triggers TryLoginAgain once after the subscription.
	/// </summary>
	private bool firstConnection;

    /// <summary>
    /// A second instance overwrites the static reference; OnDestroy clears it only when it still
    /// points at the destroyed component.
    /// </summary>
    void Awake() {
        waitNetworkConnection = false;
        self = new WeakReference(this);
        DontDestroyOnLoad(gameObject);
    }

	static public SocialNetworksManager Instance {
		get {
			if (self != null && self.IsAlive) {
				return self.Target as SocialNetworksManager;
			} else {
				return null;
			}
		}
	}

	static public void Deinit() {
		self = null;
	}

	public bool Initialized {
		get; private set;
	}

	void OnDestroy() {
		if (self != null) {
			// Clears the reference only if it is dead or refers to this component, so destroying a
			// duplicate leaves the live instance reachable.
			if (!self.IsAlive || (self.IsAlive && ((SocialNetworksManager)self.Target) == this)) {
				self = null;
			}
		}
	}

	/// <summary>
	/// Initialized becomes true only through FinishStartupLogin; until then Update keeps calling
	/// TryToInit every frame.
	/// </summary>
	void Start () {
		Initialized = false;
		TryToInit();
	}

	void Update() {
		TryToInit();
	}

	private void TryToInit() {
		// All three conditions must hold. Once startup finishes, Initialized stops the polling.
		if (HCSDKWrapper.IsReady () && !Initialized && NetDialogController.Instance.IsOnline()) {
			Init ();
		}
	}

	/// <summary>
	/// Google Play Games is always requested. Facebook is added only when the wrapper reports it
	/// both enabled and already logged in. Each network goes through ActivateNetwork, which skips
	/// it while any login is queued.
	/// </summary>
	public void TryLoginAgain()
    {
        DebugExtension.Log(">>>>>>>>>>>>>>>> Try Init Again <<<<<<<<<<<<<<<<");

        List<SocialNetwork.Type> needConnect = new List<SocialNetwork.Type>();

        needConnect.Add(SocialNetwork.Type.GOOGLE_PLAY_GAMES);

		if (IsNetworkEnabled(SocialNetwork.Type.FACEBOOK) && HCSDKWrapper.Instance.IsNetworkLoggedIn(SocialNetwork.Type.FACEBOOK)){
			needConnect.Add(SocialNetwork.Type.FACEBOOK);
		}

        TryFirstLogin(needConnect);
	}

	/// <summary>
	/// The first call subscribes every callback and arms the countdown. Later calls only decrement
	/// it. With stupidTime at 5, the timer goes negative after roughly 300 qualifying frames at 60
	/// fps, and TryLoginAgain runs once.
	/// </summary>
	private void Init() {
		if (!waitNetworkConnection)
		{
			HCSDKWrapper.Instance.SocialNetworkLoginObserver.Subscribe(OnLoginComplete);
			HCSDKWrapper.Instance.SocialNetworkLogoutObserver.Subscribe(OnLogoutComplete);
			HCSDKWrapper.Instance.SavesLoadedObserver.Subscribe (OnDataReceived);
			HCSDKWrapper.Instance.ScoresSubmittedObserver.Subscribe (OnScoresSent);
			HCSDKWrapper.Instance.ScoresReceivedObserver.Subscribe (OnScoresReceived);
			HCSDKWrapper.Instance.AchievementsSynchronizedObserver.Subscribe (OnAchievementsSync);
            HCSDKWrapper.Instance.UserInfoObserver.Subscribe(OnUserInfo);
            waitNetworkConnection = true;
			
			stupudTimer = stupidTime;
			firstConnection = false;
		}
		else
		{
			stupudTimer -= Time.deltaTime;
			if(stupudTimer < 0 && !firstConnection){
				firstConnection = true;
				TryLoginAgain();
			}
		}
	}

	/// <summary>
	/// An empty list finishes startup immediately. Otherwise each network is activated, and startup
	/// waits for OnLoginComplete.
	/// </summary>
	private void TryFirstLogin(List<SocialNetwork.Type> needConnect) {
        DebugExtension.Log(">>>>>>>>>>>>>>>>>Try First Login <<<<<<<<<<<<<<<<<<<<<<");
        if (needConnect.Count > 0) {
            foreach (SocialNetwork.Type net in needConnect) {
                ActivateNetwork(net);
            }
        } else {
            FinishStartupLogin();
        }
	}

	private void FinishStartupLogin() {
		Initialized = true;
	}

	/// <summary>
	/// Records the result, adding or overwriting it. Once Init has run and no login remains queued,
	/// it finishes startup so polling stops. It then notifies listeners, reports the login to
	/// AchievementManager if one exists, checks whether every network is offline, and locks the SDK
	/// drawing that ActivateNetwork unlocked.
	/// </summary>
	private void OnLoginComplete(SocialNetwork.Type netType, bool status) {
        DebugExtension.Log("OnLoginComplete " + netType.ToString() + ", with status: " + status);

        loginQueue.Remove(netType);
		if (!loginStatus.ContainsKey(netType)) {
			loginStatus.Add(netType, status);
		} else {
			loginStatus[netType] = status;
		}

		if (waitNetworkConnection && (loginQueue.Count == 0)) {
			FinishStartupLogin();
		}
		
		NetworksStatusChangedObserver.RaiseEvent();

        if (AchievementManager.DoesInstanceExist()) {
            AchievementManager.Instance.RegisterEvent(AchievementManager.AchievementEvent.AchSocialLogin, new object[] { netType, status });
        }

        CheckNullConnection();
        HCSDKWrapper.Instance.LockDrawSDK();
	}
	

	public bool IsLoggedIn(SocialNetwork.Type netType) {
		bool ret = false;
		if (loginStatus.ContainsKey(netType)) {
			ret = loginStatus[netType];
		}
		return ret;
	}
    /// <summary>
    /// True as soon as any enum member has a cached successful login.
    /// </summary>
    public bool IsLoggedInSomewhere() {
        var array = System.Enum.GetValues(typeof(SocialNetwork.Type));
        foreach (var type in array) {
            if (IsLoggedIn((SocialNetwork.Type)type)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Raised after every login and logout callback.
    /// </summary>
    private readonly Observer networksStatusChangedObserver = new Observer();
	public Observer NetworksStatusChangedObserver {
		get { return networksStatusChangedObserver; }
	}
	
	/// <summary>
	/// Comes from the wrapper, whereas the static GetMainNetwork returns a fixed value.
	/// </summary>
	public SocialNetwork.Type MainNetwork {
		get {
			return HCSDKWrapper.Instance.MainSocialNetwork;
		}
	}
	
	public bool IsNetworkEnabled(SocialNetwork.Type netType){
		return HCSDKWrapper.Instance.IsNetworkEnabled(netType);
	}

	private bool ExistNetworkLoginInProgress(SocialNetwork.Type network) {
		bool result = false;
		foreach (var loginInProgress in loginQueue) {
			if (loginInProgress == network) {
				result = true;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Duplicates are rejected and logged, so each network appears in the queue at most once.
	/// </summary>
	private void AddNetworkLoginInProgress(SocialNetwork.Type network) {
		if (!ExistNetworkLoginInProgress (network)) {
			loginQueue.Add (network);
		} else {
			DebugExtension.LogError ("Overlogined!");
		}
	}

	private bool IsNetworkLoginInProgress() {
		return loginQueue.Count > 0;
	}

    private void RemoveNetworkLoginInProgress(SocialNetwork.Type network) {
        if (ExistNetworkLoginInProgress(network)) {
            loginQueue.Remove(network);
        }
    }

	
	/// <summary>
	/// Ignored, not deferred, while any login is queued. Drawing is unlocked before the login call,
	/// and OnLoginComplete locks it again.
	/// </summary>
	public void ActivateNetwork (SocialNetwork.Type netType) {
		if(!IsNetworkLoginInProgress()){
       		DebugExtension.Log("SNM: ActivateNetwork " + netType.ToString());
            HCSDKWrapper.Instance.UnlockDrawSDK();
			HCSDKWrapper.Instance.LoginToNetwork(netType);
		}
	}
	public void DeactivateNetwork (SocialNetwork.Type netType) {	
		DebugExtension.Log ("DeactivateNetwork");
		if(!IsNetworkLoginInProgress()){
			DebugExtension.Log ("try DeactivateNetwork");
			HCSDKWrapper.Instance.LogoutFromNetwork(netType);
		}
	}
	/// <summary>
	/// Asks the wrapper directly, unlike IsLoggedIn, which reads results cached from callbacks; the
	/// two can disagree.
	/// </summary>
	public bool IsNetworkActive (SocialNetwork.Type netType){
		return HCSDKWrapper.Instance.IsNetworkLoggedIn (netType);
	}
	/// <summary>
	/// Marks the network logged out only if it already had a recorded status, and drops any
	/// buffered save data for it. It also removes the network from pending score and achievement
	/// batches. If it was the last network a batch waited on, the batch completes here without that
	/// network's callback.
	/// </summary>
	private void OnLogoutComplete(SocialNetwork.Type netType) {
        DebugExtension.Log("OnLogoutComplete " + netType.ToString());

        loginQueue.Remove(netType);
		if (loginStatus.ContainsKey(netType)) {
			loginStatus[netType] = false;
		}
		
		NetworksStatusChangedObserver.RaiseEvent();
		
		if (receivedDataStorage.ContainsKey(netType)) {
			receivedDataStorage.Remove(netType);
		}

		if (expectedSendScoreSources.Count > 0) {
			expectedSendScoreSources.Remove(netType);
			if (expectedSendScoreSources.Count == 0) {
				DoRequestScores();
			}
		}

		if (expectedAchievementsSources.Count > 0) {
			expectedAchievementsSources.Remove(netType);
			if (expectedAchievementsSources.Count == 0) {
				FinishAchievementsSync();
			}
		}
        CheckNullConnection();

	}

	// ==================== GetData ==========================================================

	private readonly Observer<SocialNetwork.DataDescriptor[]> dataPackReceivedObserver = new Observer<SocialNetwork.DataDescriptor[]>();
	public Observer<SocialNetwork.DataDescriptor[]> DataPackReceivedObserver { 
		get { return dataPackReceivedObserver; }
	}

	private readonly Observer<SocialNetwork.Type, SocialNetwork.SocialNetworkUserInfo[]> receiverUserInfoObserver = new Observer<SocialNetwork.Type, SocialNetwork.SocialNetworkUserInfo[]>();
	public Observer<SocialNetwork.Type, SocialNetwork.SocialNetworkUserInfo[]> ReceiverUserInfoObserver {
		get { return receiverUserInfoObserver; }
	}

	/// <summary>
	/// Save payloads decoded to strings, keyed by network, held until FinishDataPackProcessing
	/// publishes and clears them.
	/// </summary>
	private Dictionary<SocialNetwork.Type, string> receivedDataStorage = new Dictionary<SocialNetwork.Type, string>();
	/// <summary>
	/// Networks whose save request in the current RequestDataFromAllNetworks batch has not yet been
	/// answered.
	/// </summary>
	private List<SocialNetwork.Type> expectedDataSources = new List<SocialNetwork.Type>();

    private void SaveDataToNetwork(SocialNetwork.DataDescriptor dataDescriptor) {
        // UTF-16 via Encoding.Unicode, matching the decoding in OnDataReceived. For example, a
        // 10-character string becomes 20 bytes.
        byte[] data = Encoding.Unicode.GetBytes(dataDescriptor.data);

        DebugExtension.Log("Save data to network -> " + dataDescriptor.netType.ToString() + ", " + data.Length + " bytes");
		HCSDKWrapper.Instance.SaveToNetwork(dataDescriptor.netType, data);
	}
	
	/// <summary>
	/// Writes only to a network that the wrapper reports active, that equals GetMainNetwork, and
	/// whose cached login is true. Together with the GameCenter/Google Play Games filter, Google
	/// Play Games is the only possible target.
	/// </summary>
	public void SaveDataToAllNetworks(string data) {
        var array = System.Enum.GetValues(typeof(SocialNetwork.Type));
        foreach (SocialNetwork.Type type in array) {
            if (IsNetworkActive(type) && type == SocialNetworksManager.GetMainNetwork() && CheckMainNetwork()) {
                if (type == SocialNetwork.Type.GAMECENTER || type == SocialNetwork.Type.GOOGLE_PLAY_GAMES) {
                    SaveDataToNetwork(new SocialNetwork.DataDescriptor(type, data));
                }
            }
        }
	}
	
	private void RequestDataFromNetwork(SocialNetwork.Type netType) {
		DebugExtension.Log("RequestDataFromNetwork: " + netType.ToString());
		HCSDKWrapper.Instance.RequestSavesFromNetwork(netType);
	}
	
	/// <summary>
	/// Waits only on active GameCenter or Google Play Games networks. With none active, it
	/// publishes immediately whatever is already buffered, which may be an empty array.
	/// </summary>
	public void RequestDataFromAllNetworks() {
		var array = System.Enum.GetValues(typeof(SocialNetwork.Type));
		expectedDataSources.Clear();
		foreach (SocialNetwork.Type type in array) {
			if (IsNetworkActive(type)) {
                if (type == SocialNetwork.Type.GAMECENTER || type == SocialNetwork.Type.GOOGLE_PLAY_GAMES) {
                    expectedDataSources.Add(type);
                }
			}
		}
		if (expectedDataSources.Count > 0)
        {
			foreach (SocialNetwork.Type type in expectedDataSources) {
                if (type == SocialNetwork.Type.GAMECENTER || type == SocialNetwork.Type.GOOGLE_PLAY_GAMES) {
                    RequestDataFromNetwork(type);
                }
			}
		} else {
			FinishDataPackProcessing ();
		}
	}

	/// <summary>
	/// Only networks the wrapper still reports active contribute. Storage is cleared after the
	/// event, so each buffered payload is published at most once.
	/// </summary>
	private void FinishDataPackProcessing() {
		DebugExtension.Log("FinishDataPackProcessing");
		List<SocialNetwork.DataDescriptor> dataPack = new List<SocialNetwork.DataDescriptor>();
		foreach (var netType in receivedDataStorage.Keys) {
			DebugExtension.Log("FinishDataPackProcessing: " + netType.ToString());
			if (IsNetworkActive(netType))
            {
				SocialNetwork.DataDescriptor descriptior = new SocialNetwork.DataDescriptor(netType, receivedDataStorage[netType]);
				dataPack.Add (descriptior);
			}
		}
		DataPackReceivedObserver.RaiseEvent(dataPack.ToArray());
		receivedDataStorage.Clear ();
	}

	/// <summary>
	/// A null payload counts as a finished source with nothing stored. Because its branch checks
	/// the count even when no batch is pending, a null reply then publishes immediately. A non-null
	/// payload goes through Dictionary.Add, which throws if that network already has a buffered
	/// entry. When no batch is waiting, the payload is stored and published with the next finished
	/// batch.
	/// </summary>
	private void OnDataReceived (SocialNetwork.Type netType, byte[] data) {
		DebugExtension.Log ("OnDataReceived: " + netType.ToString ());
		if (data == null) {
			DebugExtension.Log ("data == null");
			expectedDataSources.Remove(netType);
			if (expectedDataSources.Count == 0) {
				FinishDataPackProcessing ();
			}
		} else {
			string dataString = Encoding.Unicode.GetString(data);
			receivedDataStorage.Add(netType, dataString);
			if (expectedDataSources.Count > 0) {
				expectedDataSources.Remove(netType);
				if (expectedDataSources.Count == 0) {
					FinishDataPackProcessing ();
				}
			}
		}
    }

    // ==================== Scores ==========================================================

	private readonly Observer<SocialNetwork.ScoresEntry[]> scoresReceivedObserver = new Observer<SocialNetwork.ScoresEntry[]>();
	public Observer<SocialNetwork.ScoresEntry[]> ScoresReceivedObserver {
		get { return scoresReceivedObserver; }
	}

	/// <summary>
	/// Leaderboard rows from the last reply. They are reset to empty on each request, so a null
	/// reply or an inactive main network publishes an empty array.
	/// </summary>
	SocialNetwork.ScoresEntry[] receivedScores = new SocialNetwork.ScoresEntry[0];
	/// <summary>
	/// Networks whose score submission is still pending; cleared at the start of each send.
	/// </summary>
	private List<SocialNetwork.Type> expectedSendScoreSources = new List<SocialNetwork.Type>();

	private void SendScoreToNetwork (SocialNetwork.Type netType, int score) {
		HCSDKWrapper.Instance.SendScoresToNetwork (netType, score);
	}

	/// <summary>
	/// Submits to every active network, not just the main one. The leaderboard fetch in
	/// DoRequestScores waits until all of them confirm through OnScoresSent or log out; with none
	/// active, the fetch happens at once.
	/// </summary>
	private void SendScoreToAllNetworks(int score) {
		var array = System.Enum.GetValues(typeof(SocialNetwork.Type));
		expectedSendScoreSources.Clear();
		foreach (SocialNetwork.Type type in array) {
			if (IsNetworkActive(type)) {
				expectedSendScoreSources.Add (type);
			}
		}
		if (expectedSendScoreSources.Count > 0) {
			foreach (SocialNetwork.Type type in expectedSendScoreSources) {
				SendScoreToNetwork(type, score);
			}
		} else {
			DoRequestScores ();
		}
	}

	/// <summary>
	/// The fetch runs only after every active network has acknowledged the submitted score.
	/// </summary>
	public void RequestScores (int currentScore) {
		SendScoreToAllNetworks (currentScore);
	}

	private void RequestScoresFromNetwork(SocialNetwork.Type netType) {
		HCSDKWrapper.Instance.GetScoresFromNetwork (netType);
	}

	/// <summary>
	/// Uses the wrapper's GetMainSocialNetwork, not the static GetMainNetwork.
	/// </summary>
	private void DoRequestScores() {
		receivedScores = new SocialNetwork.ScoresEntry[0];
		SocialNetwork.Type netType = HCSDKWrapper.Instance.GetMainSocialNetwork ();
		if (IsNetworkActive (netType)) {
			RequestScoresFromNetwork (netType);
		}
		else {
			FinishRequestScores();
		}
	}

	private void FinishRequestScores() {
		ScoresReceivedObserver.RaiseEvent (receivedScores);
	}

	/// <summary>
	/// Removing a network that is not in the list leaves the count unchanged, so the batch keeps
	/// waiting.
	/// </summary>
	private void OnScoresSent(SocialNetwork.Type netType) {
		if (expectedSendScoreSources.Count > 0) {
			expectedSendScoreSources.Remove (netType);
			if (expectedSendScoreSources.Count == 0) {
				DoRequestScores();
			}
		} else {
			DebugExtension.LogError ("SocialNetworksManager.OnScoresSent: not expecting callback, but got one");
		}
	}
	/// <summary>
	/// Only replies from the wrapper's main network finish the request; others are logged and
	/// dropped.
	/// </summary>
	private void OnScoresReceived(SocialNetwork.Type netType, SocialNetwork.ScoresEntry[] scores) {
		SocialNetwork.Type expectedNetwork = HCSDKWrapper.Instance.GetMainSocialNetwork ();
		if (netType == expectedNetwork) {
			if (scores != null) {
				receivedScores = scores;
			}
			FinishRequestScores();
		}
		else {
			DebugExtension.LogError ("SocialNetworksManager.OnScoresReceived: received callback not from main network");
		}
	}

	// ==================== Achievements ==========================================================

	private readonly Observer<Dictionary<int, int>> achievementsSynchronizedObserver = new Observer<Dictionary<int, int>>();
	public Observer<Dictionary<int, int>> AchievementsSynchronizedObserver {
		get { return achievementsSynchronizedObserver; }
	}

	/// <summary>
	/// Progress map from int to int. SyncAchievements stores the caller's dictionary itself, not a
	/// copy, and merge results replace it.
	/// </summary>
	Dictionary<int, int> storedAchievements = new Dictionary<int, int>();
	private List<SocialNetwork.Type> expectedAchievementsSources = new List<SocialNetwork.Type>();
	
	private void SyncAchievementsWithNetwork (SocialNetwork.Type netType, Dictionary<int, int> progressDict) {
		HCSDKWrapper.Instance.SyncAchievementsWithNetwork (netType, progressDict);
	}
	
	/// <summary>
	/// Waits only on the main network, and only when the wrapper reports it active. Local SDK
	/// achievement data is reset before syncing. With no target, the caller's progress is published
	/// back unchanged.
	/// </summary>
	public void SyncAchievements (Dictionary<int, int> progressDict) {
		storedAchievements = progressDict;
		var array = System.Enum.GetValues(typeof(SocialNetwork.Type));
		expectedAchievementsSources.Clear();
		foreach (SocialNetwork.Type type in array) {
			if (IsNetworkActive(type) && type == SocialNetworksManager.GetMainNetwork())
            {
				DebugExtension.Log ("expectedAchievementsSources add " + type);
				expectedAchievementsSources.Add (type);
			}
		}

        HCSDKWrapper.Instance.ResetAchievementsLocalData();
        if (expectedAchievementsSources.Count > 0) {
            foreach (SocialNetwork.Type type in expectedAchievementsSources) {
                SyncAchievementsWithNetwork(type, progressDict);
            }
        } else {
            FinishAchievementsSync ();
        }
	}

	private void FinishAchievementsSync() {
		AchievementsSynchronizedObserver.RaiseEvent (storedAchievements);
	}

	/// <summary>
	/// Each non-null reply is merged into the stored progress by the wrapper. A null reply still
	/// counts as that network being done. Callbacks outside a batch are logged and ignored.
	/// </summary>
	private void OnAchievementsSync (SocialNetwork.Type netType, Dictionary<int, int> achievements) {
		if (expectedAchievementsSources.Count > 0) {
			if (achievements != null) {
				storedAchievements = HCSDKWrapper.Instance.MergeAchievements(storedAchievements, achievements);
			}
			expectedAchievementsSources.Remove(netType);
			if (expectedAchievementsSources.Count == 0) {
				FinishAchievementsSync();
			}
		} else {
			DebugExtension.LogError ("SocialNetworksManager.OnAchievementsSync: not expecting callback, but got one");
		}
	}

    // ==================== UserInfo ==========================================================

    private readonly Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>> userInfoObserver = new Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>>();
	public Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>> UserInfoObserver {
		get { return userInfoObserver; }
	}

    public void GetUserInfo(SocialNetwork.Type netType) {
        HCSDKWrapper.Instance.RequestUserInfo(netType);
    }

    private void OnUserInfo(SocialNetwork.Type networkType, List<SocialNetwork.SocialNetworkUserInfo> info) {
		UserInfoObserver.RaiseEvent (networkType, info);
	}

    // If no connections, raise event about it
    private void CheckNullConnection() {
        // The check runs only when no login is queued. A network with no recorded status does not
        // count as online, so an empty loginStatus also fires the event. For example, {FACEBOOK:
        // false, GOOGLE_PLAY_GAMES: false} fires it, while any true value suppresses it.
        if (loginQueue.Count == 0) {
            bool isOnline = false;
            foreach (var networkStatus in loginStatus) {
                isOnline = isOnline || networkStatus.Value;
            }

            if (!isOnline) {
                NullConectionDetectObserver.RaiseEvent();
            }
        }
    }
    
    /// <summary>
    /// Always returns GOOGLE_PLAY_GAMES; the FAKE starting value is overwritten straight away.
    /// </summary>
    public static SocialNetwork.Type GetMainNetwork() {
        SocialNetwork.Type mainNetworkType = SocialNetwork.Type.FAKE;
            mainNetworkType = SocialNetwork.Type.GOOGLE_PLAY_GAMES;

		return mainNetworkType;
	}
    
    /// <summary>
    /// Reads the cached status for Google Play Games, which stays false until a login callback
    /// reports true.
    /// </summary>
    public bool CheckMainNetwork() {
        bool isLoggedIn = false;
        SocialNetwork.Type mainNetworkType = SocialNetwork.Type.FAKE;
            mainNetworkType = SocialNetwork.Type.GOOGLE_PLAY_GAMES;
        if (loginStatus.ContainsKey(mainNetworkType)) {
            isLoggedIn = loginStatus[mainNetworkType];
        }
        return isLoggedIn;
    }
}
