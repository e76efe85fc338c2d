/*
 * Wraps an external SDK behind one Unity component. It starts the SDK core over several frames,
 * then each frame pumps queued social-network requests for saves, scores, achievements and user
 * info. It turns the SDK's callbacks into Observer events that game code subscribes to. Update
 * drives a four-stage state machine, and the SDK's init callback sets a shared flag that moves it
 * on to Init. Each kind of network request has its own HCSDKSocialNetworksQueue, so only one
 * request per kind is active at a time, and the matching callback clears the active entry before
 * raising the event. The static SDKEnabled flag gates nearly every call, and a counter controls
 * whether the SDK may draw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using HeroCraftSDK.API;
using SocialNetworkProfiler = HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler;

[DisallowMultipleComponent]
[RequireComponent(typeof(GameObjectSaver))]
public class HCSDKWrapper : MonoBehaviour
{
	/// <summary>
	/// Price data for one store product as the SDK reports it. OnProductInfosReceived builds one
	/// per product and keys them by product name.
	/// </summary>
	public class SDKProductInfo
	{
		public int id;
		public string fullPrice;
		public string price;
		public string currency;
		
		public SDKProductInfo(int _id, string _fullPrice, string _price, string _currency)
		{
			id = _id;
			fullPrice = _fullPrice;
			price = _price;
			currency = _currency;
		}
	}
	//--------------------
    private enum HCSDKWrapperInitStage
    {
        /// <summary>
        /// Update advances the stages strictly in declaration order: wait a few frames, start the
        /// core, wait for its init callback, then run normally.
        /// </summary>
        isFirstWait,
        isInitCore,
        isInternalInit,
        isFinished
    }
    /// <summary>
    /// Profile name passed to Profile.Create in Init; the returned id is kept in currentProfileId.
    /// </summary>
    private static readonly string sdkProfileName = "sdk_wrapper_profile";
    //--------------------
    [SerializeField]
    private bool sdkEnabled = true;
    /// <summary>
    /// Copied into Core.SDKDraw in Awake. When false, the news, rate-me, more-games and touch-lock
    /// calls return without reaching the SDK, and the draw lock counter is ignored.
    /// </summary>
    [SerializeField]
    private bool sdkDrawEnabled = true;
    /// <summary>
    /// Gates the verbose "++" trace logs; error logs and several plain logs print regardless.
    /// </summary>
    private bool extended_log = true;

    /// <summary>
    /// Set only by InitializeCallBack. The isInternalInit stage polls it, so the state machine
    /// cannot pass that stage until the core has answered, whatever the answer was.
    /// </summary>
    private bool initReceived = false;
    /// <summary>
    /// Weak, so the static field does not keep the component alive; it is set once in Start.
    /// </summary>
    private static WeakReference instance = null;
    /// <summary>
    /// Net count of LockDrawSDK calls over UnlockDrawSDK calls; SDK drawing is off while it is
    /// above zero.
    /// </summary>
    private int drawLocker = 0;
    /// <summary>
    /// Frames to wait before the core starts. With 10, the tenth Update decrements it to 0 and
    /// switches the stage.
    /// </summary>
    private int waitCounter = 10;

    /// <summary>
    /// Last input-block state pushed into Core.SDKDraw by Update. Starting at true means a first
    /// reading of false counts as a change and is applied.
    /// </summary>
    private bool prevSdkRenderState = true;
    // Игра сама будет управлять отрисовкой? (отключить отрисовку СДКш на время внешнего рендера] T.e. Start GUI(x).............End GUI(x)
    private bool externalRenderSdkManaged = true;

    /// <summary>
    /// Current stage of the start-up state machine.
    /// </summary>
    private HCSDKWrapperInitStage mainMode = HCSDKWrapperInitStage.isFirstWait;

    /// <summary>
    /// Main network chosen in Init, either from a server property or from the platform default.
    /// </summary>
    private SocialNetworkProfiler mainSocialNetwork;
    
    //--------------------
    [DefaultValue(false)]
    public static bool SDKEnabled { get; private set; }
    /// <summary>
    /// Returns null before Start has run and once the referenced component has been collected.
    /// </summary>
    public static HCSDKWrapper Instance {
        get {
            if (instance != null && instance.IsAlive) {
                return instance.Target as HCSDKWrapper;
            } else {
                return null;
            }
        }
    }
    /// <summary>
    /// Holds the result of the last core init callback. It is static so that IsReady can read it
    /// alongside Instance.
    /// </summary>
    private static bool sdkCoreInitialized = false;
    /// <summary>
    /// True only when a live instance exists, the core reported success and Init has run. Update
    /// uses it to hold back all queue pumping until then.
    /// </summary>
    public static bool                  IsReady()       { return Instance == null   ? false : sdkCoreInitialized && Instance.Initialized;                 }

    /// <summary>
    /// Set by Init, which TryToInit calls once the core has answered, even when that answer was a
    /// failure.
    /// </summary>
    public bool                         Initialized { get; private set; }
    //--------------------
    void Awake()
    {
        // SDKEnabled is static and stays false until this line copies the inspector value in.
        // Every later check in this class, including the one in UnlockDrawSDK just below,
        // therefore uses the inspector setting.
        SDKEnabled = sdkEnabled;
        mainMode = HCSDKWrapperInitStage.isFirstWait;
        // Starting the counter at 1 and unlocking once brings it to 0, which turns SDK drawing on
        // when the lock path is active. The assignment of Core.SDKDraw below then sets the final
        // value from the inspector flag.
        drawLocker = 1;
        UnlockDrawSDK();
        // Reset so that a fresh component does not inherit a success from an earlier one through
        // the static field.
        sdkCoreInitialized = false;
        Core.SDKDraw = sdkDrawEnabled;
    }
    // Use this for initialization
    void Start()
    {
        // The check looks at whether a reference was ever stored, not whether its target is alive.
        // A second component that reaches Start therefore throws here.
        if (instance != null) throw new Exception("Only one instance of HCSDKWrapper is allowed.");
        instance = new WeakReference(this);
    }

    // Update is called once per frame
    void Update()
    {
        if (!SDKEnabled)
            return;
        #region FIX_INPUT_Locker

        // While the game manages external rendering, the SDK may draw only while its own GUI
        // blocks input. The value is pushed to Core.SDKDraw only when it changes.
        if (externalRenderSdkManaged)
        {
            bool res = HeroCraftSDK.API.GUI.IsInputBlocked();
            // For bools, XOR is true exactly when the new reading differs from the last one.
            if (res ^ prevSdkRenderState)
            {
                if (extended_log) DebugExtension.Log("HeroCraftSDK.API.GUI.IsInputBlocked: " + res);
                Core.SDKDraw = res;
                prevSdkRenderState = res;

            }
        }

        #endregion
        switch (mainMode)
        {
            case HCSDKWrapperInitStage.isFirstWait:
                {
                    // Pre-decrement: the stage switches on the frame that brings the counter to 0,
                    // and the return skips the rest of that frame.
                    if (--waitCounter <= 0)
                    {
                        mainMode = HCSDKWrapperInitStage.isInitCore;
                        return;
                    }
                    break;
                }

                // !!! Инициализация ядра сдк отдельно, непосредственно перед сменой режима может быть выброшено сообщение об обновлении данных
            case HCSDKWrapperInitStage.isInitCore:                                                                  // !!! Инициализация ядра СДК
                {
                    // Cleared before registering, so only a callback for this Initialize call can
                    // move the machine on.
                    initReceived = false;
                    if (extended_log) DebugExtension.Log("++ call RegisterInitCallback");
                    // The callback is registered before Initialize so that a result reported
                    // during the call is not lost.
                    Core.RegisterInitCallback(InitializeCallBack);
                    if (extended_log) DebugExtension.Log("++ call Initialize");
                    Core.Initialize(String.Empty, false, 0, 1, 44, false, !sdkDrawEnabled);
                    if (extended_log) DebugExtension.Log("++ HCSDKWrapperInitStage.isInitCore finished");
                    // The stage advances right away; the next stage polls initReceived rather than
                    // assuming Initialize has finished.
                    mainMode = HCSDKWrapperInitStage.isInternalInit;
                    break;
                }
							
            case HCSDKWrapperInitStage.isInternalInit:
                {
			    	// Init runs here through TryToInit whatever the init result was, since only
			    	// the arrival of the callback is checked.
			    	if (initReceived)
			    	{  
			    		if(extended_log) DebugExtension.Log("++ HCSDKWrapperInitStage.isInternalInit");
			    		mainMode = HCSDKWrapperInitStage.isFinished;
			    		TryToInit();
			    	}
                    break;
                }
                // !!! Требуется проверять только состояние соединения. Продолжение работы после инициализации
            case HCSDKWrapperInitStage.isFinished:                                                                              // !!! продолжение работы
                {
                    // The stage never changes after this point. Every frame re-checks the
                    // connection and does nothing more while it is missing.
                    NetDialogController.CheckConnection = true;                         // Запустить проверку состояния соединения
                    if (NetDialogController.Instance.GetStatus() == NetDialogController.HEICStatus.heICConnectionPresent) // Проверить состояние соединения
                    {// Соединение есть !
                     // USER PART AFTER SDK INIT !!! СТАТУС СЕТИ ПРОВЕРЕН !
                        TryToInit();                                                                                    //Попытка инициализировать 
                        if (IsReady())                                                                                  // Продолжается только если СДК успешно проинициализирован
                        {
                            // Each pump below starts at most one new request per queue per frame,
                            // and only when that queue has no request still waiting for its
                            // callback.
                            CheckPropertiesUpdate();
                            TryToRequestSaves();
                            TryToSendScores();
                            TryToGetScores();
                            TryToSyncAchievements();
                            TryToRequestUserInfo();
                        }
                    }
                    break;
                }
        }
    }
    
    /// <summary>
    /// Guards Init so that it runs at most once, and not at all while the SDK is disabled.
    /// </summary>
    private void TryToInit()
    {
        if (SDKEnabled)
            if (!Initialized)
                Init();
    }


    /// <summary>
    /// Called by the SDK with the core init result. It sets initReceived, which releases Update's
    /// isInternalInit stage, and stores the result for IsReady.
    /// </summary>
    private void InitializeCallBack(bool initResult)
    {
        initReceived = true;
        DebugExtension.Log("Инициализация HCSDK завершилась с результатом " + initResult);
        // On failure, purchase and social callbacks are still registered on the platforms listed
        // in HCSDKLoader.SDKPlatforms. On other platforms only a warning is logged and no
        // callbacks are registered.
        if (!initResult)
        {
            if( HCSDKLoader.SDKPlatforms.Contains(Application.platform) ) {
                DebugExtension.LogError("Инициализация СДК завершилась с ошибкой!");
                
                InitializePurchaseCallbacks();
                InitializeSocialCallbacks();
            }
            else {
                DebugExtension.LogWarning("Инициализация СДК завершилась с ошибкой!");
            }
        }
        else
        {
            // On success the draw counter rises by one when the lock path is active, and then the
            // callbacks are registered.
            LockDrawSDK();
            
            InitCallbacks();
            InitializePurchaseCallbacks();
            InitializeSocialCallbacks();
        }
        // A false result keeps IsReady false, so the isFinished stage never pumps any queue.
        sdkCoreInitialized = initResult;
    }

	/// <summary>
	/// Routes purchase results to OnProductPurchased and product price lists to
	/// OnProductInfosReceived.
	/// </summary>
	void InitializePurchaseCallbacks()
	{
		if(SDKEnabled)
        {
			Purchases.RegisterPurchaseCallback(OnProductPurchased);
			Products.RegisterProductInfoCallBack(OnProductInfosReceived);
		}
	}

	/// <summary>
	/// Connects each social-network callback to the handler that clears its queue's active entry
	/// and raises the matching observer.
	/// </summary>
	void InitializeSocialCallbacks()
	{
		if(SDKEnabled)
        {
            HeroCraftSDK.API.SocialNetwork.RegisterLoginCallback(OnNetworkLoggedIn);
            HeroCraftSDK.API.SocialNetwork.RegisterLogoutCallback(OnNetworkLoggedOut);
            HeroCraftSDK.API.SocialNetwork.RegisterGetDataCallback(OnDataLoaded);
            Scores.RegisterSubmitScoreCallBack(OnScoresSubmitted);
            Scores.RegisterGetScoresCallBack(OnScoresReceived);
            HeroCraftSDK.API.SocialNetwork.RegisterSynchAchievementsCallBack(OnSyncAchievements);
            HeroCraftSDK.API.SocialNetwork.RegisterFriendListCallback(OnFriendList);
		}
	}

    /// <summary>
    /// Runs once, after the core's init callback. It activates the saved language, creates the SDK
    /// profile, picks the main social network and sets up news, then marks the instance
    /// initialized.
    /// </summary>
    void Init()
    {
		//Profile
		HCPlayerProfileGameOptions options = HCPlayerProfile.Instance.GetProfileComponent<HCPlayerProfileGameOptions>();
		Localization.Activate(options.getCurrentLanguage());
		currentProfileId = Profile.Create(sdkProfileName);
		// An empty property makes int.Parse throw, which drops into the platform defaults below.
		// Any integer parses and is cast straight to the enum.
		string mainnet = Properties.Get("MAIN_SOCIAL_NETWORK", String.Empty);
		try
		{ 
			// An integer that matches no mapped member still casts here, but MainSocialNetwork and
			// GetMainSocialNetwork then throw in HCSDKSNTypeToSNType.
			mainSocialNetwork = (SocialNetworkProfiler) (int.Parse(mainnet));
		}
		catch(Exception)
		{
			// Fallback per platform: iPhone and Android each get their own network, and every
			// other platform gets the remaining default member.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				mainSocialNetwork = SocialNetworkProfiler.SOCIAL_NETWORK_GAMECENTER;
			else if (Application.platform == RuntimePlatform.Android)
				mainSocialNetwork = SocialNetworkProfiler.SOCIAL_NETWORK_GOOGLE_PLAY_GAMES;
			else
				mainSocialNetwork = SocialNetworkProfiler.SOCIAL_NETWORK_YOURCRAFT;
		}

        DebugExtension.Log("ActionParams (false, false)");
        HeroCraftSDK.API.GUI.SetActionParams(false, false);
        InitNews();
        // Set last, so IsReady stays false until every step above has finished without throwing.
        Initialized = true;
    }

	/// <summary>
	/// Registers the init callback again, together with the same social handlers that
	/// InitializeSocialCallbacks registers.
	/// </summary>
	private void InitCallbacks()
	{
		if(SDKEnabled)
			Core.RegisterInitCallback(InitializeCallBack);

		if(SDKEnabled)
		{
    	    HeroCraftSDK.API.SocialNetwork.RegisterLoginCallback(OnNetworkLoggedIn);
			HeroCraftSDK.API.SocialNetwork.RegisterLogoutCallback(OnNetworkLoggedOut);
			HeroCraftSDK.API.SocialNetwork.RegisterGetDataCallback(OnDataLoaded);
			Scores.RegisterSubmitScoreCallBack(OnScoresSubmitted);
			Scores.RegisterGetScoresCallBack(OnScoresReceived);
			HeroCraftSDK.API.SocialNetwork.RegisterSynchAchievementsCallBack(OnSyncAchievements);
            HeroCraftSDK.API.SocialNetwork.RegisterFriendListCallback(OnFriendList);
		}
	}
    
    #region Global Properties

    /// <summary>
    /// Returns the empty string for missing properties and whenever the SDK is disabled.
    /// </summary>
    public string   GetGlobalPropertyString(string property)    { return SDKEnabled ? Properties.Get(property, String.Empty) : String.Empty;      }

    /// <summary>
    /// Parse failures fall back to 0: "12" gives 12, while "abc", "" and "1.5" all give 0.
    /// </summary>
    public int GetGlobalPropertyInt(string property)
    {
        if (SDKEnabled)
        {
            string text = GetGlobalPropertyString(property);
            int value = 0;
            int.TryParse(text, out value);
            return value;
        }
        return 0;
    }

    /// <summary>
    /// Parses with the invariant culture, so "1.5" gives 1.5 on any device locale. "1,5" does not
    /// parse under NumberStyles.Float and gives 0.
    /// </summary>
    public float GetGlobalPropertyFloat(string property)
    {
        if (SDKEnabled)
        {
            string text = GetGlobalPropertyString(property);
            float value = 0.0f;
            float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }
        return 0.0f;
    }


    //------------
    public Observer PropertiesUpdatedObserver { get { return propertiesUpdatedObserver; } }
    private readonly Observer propertiesUpdatedObserver = new Observer();
    /// <summary>
    /// Counts as updated when the SDK is disabled or once properties have come from the server.
    /// </summary>
    public bool ArePropertiesUpdated() { return !SDKEnabled || Properties.IsLoadedFromServer(); }
    /// <summary>
    /// One-shot flag: the properties observer fires at most once per component.
    /// </summary>
    private bool observersAreNotifiedAbourPropertiesUpdate = false;
    /// <summary>
    /// Polled on every ready frame from Update; it raises the event on the first frame that the
    /// properties count as updated.
    /// </summary>
    private void CheckPropertiesUpdate()
    {
        if (ArePropertiesUpdated() && !observersAreNotifiedAbourPropertiesUpdate)
        {
            PropertiesUpdatedObserver.RaiseEvent();
            observersAreNotifiedAbourPropertiesUpdate = true;
        }
    }



    #endregion
    
    #region Purchases

    /// <summary>
    /// The event arguments are the product index and whether the purchase succeeded.
    /// </summary>
    public Observer<int, bool> PurchaseStateChangedObserver { get { return purchaseStateChangedObserver; } }
    private readonly Observer<int, bool> purchaseStateChangedObserver = new Observer<int, bool>();

    /// <summary>
    /// The result arrives later through OnProductPurchased; nothing is requested when the SDK is
    /// disabled.
    /// </summary>
    public void PurchaseProduct(int productIndex)
    {
        if(SDKEnabled)
			Purchases.PurchaseProduct(productIndex);
    }

    void OnProductPurchased(int productIndex, Purchases.PurchaseStates state, Dictionary<string, string> data)
    {
        if (extended_log) DebugExtension.Log("++ OnProductPurchased");
        if (extended_log) DebugExtension.Log("++ OnProductPurchased index " + productIndex + " state " + state);
        // Only SUCCESS raises true, and UNKNOWN and USER_CANCEL raise false. NEW and SERVICE_ERROR
        // raise nothing, so subscribers waiting on that index get no event for those states.
        switch (state)
        {
            case Purchases.PurchaseStates.SUCCESS:
            {
                PurchaseStateChangedObserver.RaiseEvent(productIndex, true);
                break;
            }
            case Purchases.PurchaseStates.UNKNOWN:
            case Purchases.PurchaseStates.USER_CANCEL:
            {
                PurchaseStateChangedObserver.RaiseEvent(productIndex, false);
                break;
            }
            case Purchases.PurchaseStates.NEW:
            case Purchases.PurchaseStates.SERVICE_ERROR:
            {
                break;
            }
            default:
            {
                DebugExtension.LogError("HCSDKWrapper.OnProductPurchased: Unknown product state");
                break;
            }
        }
    }

    /// <summary>
    /// Returns the product name used as its store id. Both a missing product and a disabled SDK
    /// give an empty string.
    /// </summary>
    public string GetSKUForProduct(int productIndex)  
    {
		if(SDKEnabled)
		{
        	Products.Product pr = Products.GetProductByID(productIndex);
			if(pr != null)
				return pr.Name;
			else
			{
				DebugExtension.Log ("Error !!! Product By Index "+productIndex+" Not Found !!!");
				return "";
			}
		}

        return String.Empty;
    } 

    public Observer<Dictionary<string, SDKProductInfo>> ProductInfoReceivedObserver { get { return productInfoReceivedObserver; } }
    private readonly Observer<Dictionary<string, SDKProductInfo>> productInfoReceivedObserver = new Observer<Dictionary<string, SDKProductInfo>>();

    /// <summary>
    /// Starts the request without checking SDKEnabled; the result comes back through
    /// OnProductInfosReceived.
    /// </summary>
    public void RequestProductInfos()
    {
        if (extended_log) DebugExtension.Log("++ RequestProductInfos");
        Products.RequestProductsInfo();
    }

	void OnProductInfosReceived(Products.Product[] products)
	{
		if (extended_log) DebugExtension.Log("++ OnProductInfosReceived");
        // A null product array still raises the event, with an empty dictionary.
        Dictionary<string, SDKProductInfo> infoDict = new Dictionary<string, SDKProductInfo>();

        if (products != null) {
            foreach (HeroCraftSDK.API.Products.Product product in products) {
                SDKProductInfo productInfo = new SDKProductInfo(product.Id, product.FullPrice, product.Price, product.Currency);
			    // Keyed by product name. If two products share a name, the later one in the array
			    // replaces the earlier one.
			    infoDict[product.Name] = productInfo;
		    }
        }
        ProductInfoReceivedObserver.RaiseEvent(infoDict);
	}

    #endregion
    
    #region SocialNetworks

    public SocialNetwork.Type MainSocialNetwork
    {
        get{
            return HCSDKSNTypeToSNType(mainSocialNetwork);
        }
    }

    /// <summary>
    /// Maps the game's network enum to the SDK's. Any value outside the six handled members throws.
    /// </summary>
    private SocialNetworkProfiler SNTypeToHCSDKSNType(SocialNetwork.Type netType)
    {
        switch(netType)
        {
        case SocialNetwork.Type.FACEBOOK:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_FACEBOOK;
        case SocialNetwork.Type.GAMECENTER:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_GAMECENTER;
        case SocialNetwork.Type.GOOGLE_PLAY_GAMES:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_GOOGLE_PLAY_GAMES;
        case SocialNetwork.Type.FAKE:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_FAKE;
        case SocialNetwork.Type.VK:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_VKONTAKTE;
        case SocialNetwork.Type.YOURCRAFT:
            return HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_YOURCRAFT;
        default:
            throw new Exception("HCSDKWrapper.SNTypeToHCSDKSNType: Unknown SocialNetwork.Type");
        }
    }
	
    /// <summary>
    /// Inverse of SNTypeToHCSDKSNType. Callbacks and queue results pass through here, so an SDK
    /// network value outside the six mapped members throws inside the handler.
    /// </summary>
    private SocialNetwork.Type HCSDKSNTypeToSNType(SocialNetworkProfiler snProfiler)
    {
        switch(snProfiler)
        {
        case HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_FACEBOOK:
            return SocialNetwork.Type.FACEBOOK;
        case HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_GAMECENTER:
            return SocialNetwork.Type.GAMECENTER;
        case HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_GOOGLE_PLAY_GAMES:
            return SocialNetwork.Type.GOOGLE_PLAY_GAMES;
        case HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_FAKE:
            return SocialNetwork.Type.FAKE;
        case  HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_VKONTAKTE:
            return SocialNetwork.Type.VK;
        case  HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler.SOCIAL_NETWORK_YOURCRAFT:
            return SocialNetwork.Type.YOURCRAFT;
        default:
            throw new Exception("HCSDKWrapper.HCSDKSNTypeToSNType: Unknown ProfileManager.SocialNetworkProfiler");
        }
    }

    public SocialNetwork.Type GetMainSocialNetwork()
    {
        return HCSDKSNTypeToSNType(mainSocialNetwork);
    }

    /// <summary>
    /// Returns false when the SDK is disabled; otherwise it asks the SDK whether it supports that
    /// network.
    /// </summary>
    public bool IsNetworkEnabled(SocialNetwork.Type netType)
    {
		if(SDKEnabled)
			return HeroCraftSDK.API.SocialNetwork.NetworkSupported(SNTypeToHCSDKSNType(netType));
		else
			return false;
    }

    /// <summary>
    /// The login event carries the network and whether the login succeeded, meaning the SDK's
    /// result code was 0.
    /// </summary>
    public Observer<SocialNetwork.Type, bool> SocialNetworkLoginObserver { get { return socialNetworkLoginObserver; } }
    private readonly Observer<SocialNetwork.Type, bool> socialNetworkLoginObserver = new Observer<SocialNetwork.Type, bool>();
    public Observer<SocialNetwork.Type> SocialNetworkLogoutObserver { get { return socialNetworkLogoutObserver; } }
    private readonly Observer<SocialNetwork.Type> socialNetworkLogoutObserver = new Observer<SocialNetwork.Type>();

    public bool IsNetworkLoggedIn(SocialNetwork.Type netType)
    {
		if(SDKEnabled)
		{
			if (extended_log) DebugExtension.Log("IsNetworkLoggedIn: " + netType);
			return HeroCraftSDK.API.SocialNetwork.IsLogined(SNTypeToHCSDKSNType(netType));
		}
		
		return false;
    }

    /// <summary>
    /// The login result arrives through OnNetworkLoggedIn.
    /// </summary>
    public void LoginToNetwork(SocialNetwork.Type netType)
    {
		if(SDKEnabled)
		{
			DebugExtension.Log ("Wrapper LoginToNetwork "+netType);
			HeroCraftSDK.API.SocialNetwork.ProfileSocialNetworkLogin(SNTypeToHCSDKSNType(netType), true, false);
		}

    }

    public void LogoutFromNetwork(SocialNetwork.Type netType)
    {
		if(SDKEnabled)
		{
        	// Logout is only requested for a network that the SDK reports as logged in, so no
        	// logout event follows for other networks.
        	if (IsNetworkLoggedIn(netType))
        	{
            	if (extended_log) DebugExtension.Log("LogoutFromNetwork: " + netType);
            	HeroCraftSDK.API.SocialNetwork.ProfileSocialNetworkLogout(SNTypeToHCSDKSNType(netType));
        	}
		}
    }

    public Observer<SocialNetwork.Type, byte[]> SavesLoadedObserver { get { return savesLoadedObserver; } }
    private readonly Observer<SocialNetwork.Type, byte[]> savesLoadedObserver = new Observer<SocialNetwork.Type, byte[]>();
    /// <summary>
    /// Networks waiting for a saves download. TryToRequestSaves takes them one at a time, and
    /// OnDataLoaded finishes each one.
    /// </summary>
    HCSDKSocialNetworksQueue savesRequestsQueue = new HCSDKSocialNetworksQueue();

    /// <summary>
    /// Key used both to upload saves and to request them back, which keeps the two paired.
    /// </summary>
    private readonly string savesKey = "saves";
    /// <summary>
    /// Uploads immediately, without queuing; this class raises no upload-result event.
    /// </summary>
    public void SaveToNetwork(SocialNetwork.Type netType, byte[] data)
    {
		if(SDKEnabled)
		{
        	if (extended_log) DebugExtension.Log("++ SaveToNetwork");
			HeroCraftSDK.API.SocialNetwork.SubmitData(SNTypeToHCSDKSNType(netType), savesKey, data);
		}
    }

    /// <summary>
    /// Only queues the request. The download starts from Update once the SDK is ready and connected
    /// and no other saves request is active.
    /// </summary>
    public void RequestSavesFromNetwork(SocialNetwork.Type netType)
    {
		if(SDKEnabled)
		{
			if (extended_log) DebugExtension.Log("++ RequestSavesFromNetwork");
			SocialNetworkProfiler sNP = SNTypeToHCSDKSNType(netType);
			savesRequestsQueue.AddNetwork(sNP);
		}
    }

    /// <summary>
    /// Activates the next queued network before calling GetData, so that OnDataLoaded can tell
    /// which network the reply belongs to.
    /// </summary>
    private void TryToRequestSaves()
    {
        if (SDKEnabled)
        if (!savesRequestsQueue.HasActiveNetwork() && savesRequestsQueue.HasMoreNetworks())
        {
            if (extended_log) DebugExtension.Log("++ TryToRequestSaves");
            savesRequestsQueue.ActivateNextNetwork();
            SocialNetworkProfiler snprofiler = savesRequestsQueue.GetActiveNetwork();
            HeroCraftSDK.API.SocialNetwork.GetData(snprofiler, new string[1] { savesKey });
		}
    }

    /// <summary>
    /// Matches the reply to the active network, then clears it so the next queued network can start
    /// on a later frame.
    /// </summary>
    void OnDataLoaded(Dictionary<string, byte[]> dataPair)
    {
        if (extended_log) DebugExtension.Log("++ OnDataLoaded");
        if (savesRequestsQueue.HasActiveNetwork())
        {
            SocialNetwork.Type snType = HCSDKSNTypeToSNType(savesRequestsQueue.GetActiveNetwork());
            savesRequestsQueue.ResetActiveNetwork();

            byte[] data = null;
            // A reply without the saves key leaves data null, and the observer receives null for
            // that network.
            dataPair.TryGetValue(savesKey, out data);

            SavesLoadedObserver.RaiseEvent(snType, data);
        }
        else DebugExtension.LogError("HCSDKWrapper.OnDataLoaded: not waiting for saves from networks, but received one");
    }

    private readonly Observer<SocialNetwork.Type> scoresSubmittedObserver = new Observer<SocialNetwork.Type>();
    public Observer<SocialNetwork.Type> ScoresSubmittedObserver { get { return scoresSubmittedObserver; } }
    private readonly Observer<SocialNetwork.Type, SocialNetwork.ScoresEntry[]> scoresReceivedObserver = new Observer<SocialNetwork.Type, SocialNetwork.ScoresEntry[]>();
    public Observer<SocialNetwork.Type, SocialNetwork.ScoresEntry[]> ScoresReceivedObserver { get { return scoresReceivedObserver; } }

    /// <summary>
    /// Networks waiting to receive a score; each one is sent once it becomes active.
    /// </summary>
    HCSDKSocialNetworksQueue scoresSendQueue = new HCSDKSocialNetworksQueue();
    /// <summary>
    /// Latest score per network; a new call for the same network overwrites the old value.
    /// </summary>
    Dictionary<SocialNetworkProfiler, int> scoreToSendDict = new Dictionary<SocialNetworkProfiler, int>();

    /// <summary>
    /// Example: calling with 100 and then with 250 for one network before Update sends leaves 250
    /// in the dictionary, and 250 is the value submitted.
    /// </summary>
    public void SendScoresToNetwork(SocialNetwork.Type netType, int score)
    {
        if (SDKEnabled)
        {
            if (extended_log) DebugExtension.Log("++ SendScoresToNetwork");

            SocialNetworkProfiler currentNetwork = SNTypeToHCSDKSNType(netType);
            scoresSendQueue.AddNetwork(currentNetwork);

            if (scoreToSendDict.ContainsKey(currentNetwork))
                scoreToSendDict[currentNetwork] = score;
            else
                scoreToSendDict.Add(currentNetwork, score);
		}
    }

    /// <summary>
    /// Reads the score for the active network at send time. SendScoresToNetwork writes the entry
    /// whenever it queues a network, so the lookup has a value.
    /// </summary>
    void TryToSendScores()
    {
        if (SDKEnabled && !scoresSendQueue.HasActiveNetwork() && scoresSendQueue.HasMoreNetworks())
        {
            if (extended_log) DebugExtension.Log("++ TryToSendScores");
            scoresSendQueue.ActivateNextNetwork();
            SocialNetworkProfiler currentNetwork = scoresSendQueue.GetActiveNetwork();
            if (extended_log) DebugExtension.Log("++ TryToSendScores 1: " + scoresTableId + " " + scoreToSendDict[currentNetwork] + " " + currentNetwork);
            Scores.SubmitScores(scoresTableId, scoreToSendDict[currentNetwork], currentNetwork);
            if (extended_log) DebugExtension.Log("++ TryToSendScores 2");
        }
    }


    /// <summary>
    /// Leaderboard id passed to both the submit and the fetch calls.
    /// </summary>
    readonly int scoresTableId = 0;
    HCSDKSocialNetworksQueue scoresGetQueue = new HCSDKSocialNetworksQueue();

    /// <summary>
    /// Only queues the network; TryToGetScores starts the fetch later.
    /// </summary>
    public void GetScoresFromNetwork(SocialNetwork.Type netType)
    {
        if (SDKEnabled)
        {
            if (extended_log) DebugExtension.Log("++ GetScoresFromNetwork");

            SocialNetworkProfiler currentNetwork = SNTypeToHCSDKSNType(netType);
            scoresGetQueue.AddNetwork(currentNetwork);


		}
    }

    void TryToGetScores()
    {
        if (SDKEnabled && !scoresGetQueue.HasActiveNetwork() && scoresGetQueue.HasMoreNetworks())
        {
            if (extended_log) DebugExtension.Log("++ TryToGetScores");
            scoresGetQueue.ActivateNextNetwork();
            // Requests entries from offset 0 up to ApplicationSettings.RecordsMaxCount for the
            // active network.
            Scores.GetScores(scoresTableId, scoresGetQueue.GetActiveNetwork(), 0, ApplicationSettings.RecordsMaxCount, 0, 0);
		}
    }

    /// <summary>
    /// Result code 1 is logged as an error, but the submitted event is still raised for the active
    /// network, so subscribers learn of completion, not of success.
    /// </summary>
    void OnScoresSubmitted(int result, int global, int month, int week)
    {
        if (extended_log) DebugExtension.Log("++ OnScoresSubmitted");
        if (result == 1) DebugExtension.LogError("HCSDKWrapper.OnScoresSubmitted: error while submitting scores.");

        if (scoresSendQueue.HasActiveNetwork())
        {
            SocialNetwork.Type snType = HCSDKSNTypeToSNType(scoresSendQueue.GetActiveNetwork());
            scoresSendQueue.ResetActiveNetwork();
            ScoresSubmittedObserver.RaiseEvent(snType);
        }
        else DebugExtension.LogError("HCSDKWrapper.OnScoresSubmitted: not trying to send scores, but received callback");
    }

    /// <summary>
    /// Result code 1 is logged and the event is still raised. A null score array becomes an empty
    /// one, so subscribers always get an array.
    /// </summary>
    void OnScoresReceived(int result, Scores.Score[] scores)
    {
        if (extended_log) DebugExtension.Log("++ OnScoresReceived");
        if (result == 1) DebugExtension.LogError("HCSDKWrapper.OnScoresReceived: error while receiving scores.");

        if (scoresGetQueue.HasActiveNetwork())
        {
            SocialNetwork.Type snType = HCSDKSNTypeToSNType(scoresGetQueue.GetActiveNetwork());
            scoresGetQueue.ResetActiveNetwork();
            if (scores != null)
            {
                // Each SDK score is copied field by field into a game-side entry tagged with the
                // network it came from.
                SocialNetwork.ScoresEntry[] scoresEntries = new SocialNetwork.ScoresEntry[scores.Length];
                for (int i = 0; i < scoresEntries.Length; ++i)
                {
                    scoresEntries[i].netType = snType;
                    scoresEntries[i].name = scores[i].Name;
                    scoresEntries[i].position = scores[i].Position;
                    scoresEntries[i].scoreOfUser = scores[i].User;
                }
                ScoresReceivedObserver.RaiseEvent(snType, scoresEntries);
            }
            else
            {
                ScoresReceivedObserver.RaiseEvent(snType, new SocialNetwork.ScoresEntry[0]);
            }
        }
        else DebugExtension.LogError("HCSDKWrapper.OnScoresReceived: not trying to request scores, but received callback");
    }

    /// <summary>
    /// The event arguments are the network and the merged achievement progress by id.
    /// </summary>
    public Observer<SocialNetwork.Type, Dictionary<int, int>> AchievementsSynchronizedObserver { get { return achievementsSynchronizedObserver; } }
    private readonly Observer<SocialNetwork.Type, Dictionary<int, int>> achievementsSynchronizedObserver = new Observer<SocialNetwork.Type, Dictionary<int, int>>();

    /// <summary>
    /// Progress collected for all networks queued in the current round; null means nothing is
    /// pending.
    /// </summary>
    Dictionary<int, int> achievementsToSync = null;
    HCSDKSocialNetworksQueue achievementsSyncQueue = new HCSDKSocialNetworksQueue();

    /// <summary>
    /// Drops the collected progress. Networks already queued then sync with whatever is collected
    /// afterwards.
    /// </summary>
    public void ResetAchievementsLocalData()
    {
        achievementsToSync = null;
    }

    /// <summary>
    /// The first call stores the caller's dictionary itself. Later calls replace it with a new
    /// merged dictionary that keeps the higher value per id.
    /// </summary>
    public void SyncAchievementsWithNetwork(SocialNetwork.Type netType, Dictionary<int, int> progressDict)
    {
        if (extended_log) DebugExtension.Log("++ SyncAchievementsWithNetwork");

        achievementsSyncQueue.AddNetwork(SNTypeToHCSDKSNType(netType));

        if (achievementsToSync == null)
            achievementsToSync = progressDict;
        else
            achievementsToSync = MergeAchievements(achievementsToSync, progressDict);
    }

    /// <summary>
    /// The dictionary is sent as it stands at activation time. Progress added afterwards waits for
    /// the next queued network or the next round.
    /// </summary>
    void TryToSyncAchievements()
    {
        if (!achievementsSyncQueue.HasActiveNetwork() && achievementsSyncQueue.HasMoreNetworks())
        {
            if (extended_log) DebugExtension.Log("++ TryToSyncAchievements");

            achievementsSyncQueue.ActivateNextNetwork();

            if (achievementsToSync != null)
                DebugExtension.Log("achievementsToSync not null");
            else
                DebugExtension.Log("achievementsToSync is null");

            DebugExtension.Log(achievementsToSync);
            DebugExtension.Log("TryToSyncAchievements " + achievementsSyncQueue.GetActiveNetwork() + " achievementsToSync count: " + (achievementsToSync != null ? achievementsToSync.Count : 0));

            if (SDKEnabled)
                HeroCraftSDK.API.SocialNetwork.ProfileSyncAchievements(achievementsSyncQueue.GetActiveNetwork(), achievementsToSync);

		}
    }

    /// <summary>
    /// Unions two progress maps, keeping the larger value per id. For example, {1:3, 2:5} with
    /// {2:7, 4:1} gives {1:3, 2:7, 4:1}. Neither input is changed.
    /// </summary>
    public Dictionary<int, int> MergeAchievements(Dictionary<int, int> source1, Dictionary<int, int> source2)
    {
        Dictionary<int, int> merged = new Dictionary<int, int>();

        // Every key of the first map is added here, so the second loop adds only keys that appear
        // in the second map alone.
        foreach (int key1 in source1.Keys)
        {
            int value1 = source1[key1];
            if (source2.ContainsKey(key1) && source2[key1] > value1)
                value1 = source2[key1];
            merged.Add(key1, value1);
        }

        foreach (int key2 in source2.Keys)
        {
            if (merged.ContainsKey(key2)) continue;
            int value2 = source2[key2];
            if (source1.ContainsKey(key2) && source1[key2] > value2)
                value2 = source1[key2];
            merged.Add(key2, value2);
        }

        return merged;
    }

    /// <summary>
    /// Merges the server's progress into the local set and hands the result to subscribers. It
    /// clears the local set once no more networks are waiting.
    /// </summary>
    void OnSyncAchievements(int result, Dictionary<int, int> achievements)
    {
        if (extended_log) DebugExtension.Log("++ OnSyncAchievements");
        if (result == 1) DebugExtension.LogError("HCSDKWrapper.OnSyncAchievements: error while synchronizing achievements.");

        if (achievementsSyncQueue.HasActiveNetwork())
        {
            SocialNetwork.Type snType = HCSDKSNTypeToSNType(achievementsSyncQueue.GetActiveNetwork());
            achievementsSyncQueue.ResetActiveNetwork();

            if (achievements != null)
            {
                if (achievementsToSync == null)
                    achievementsToSync = achievements;
                else
                    achievementsToSync = MergeAchievements(achievementsToSync, achievements);
            }

            // The argument can be null if nothing was queued locally and the server also returned
            // null.
            AchievementsSynchronizedObserver.RaiseEvent(snType, achievementsToSync);

            // Clearing only after the last network lets progress learned from one network be sent
            // on to the next in the same round.
            if (!achievementsSyncQueue.HasMoreNetworks())
                achievementsToSync = null;
        }
        else DebugExtension.LogError("HCSDKWrapper.OnSyncAchievements: not trying to sync achievements, but received callback");
    }

    #endregion

    #region Analytics

    /// <summary>
    /// The event is dropped when the SDK is disabled; the overload below also passes a parameter
    /// string.
    /// </summary>
    public void TrackAnalyticsEvent(string eventType)
    {
        if (extended_log) DebugExtension.Log("++ TrackAnalyticsEvent");

		if(SDKEnabled)
        	Analytics.Track(eventType);
    }

    public void TrackAnalyticsEvent(string eventType, string parameters)
    {
        if (extended_log) DebugExtension.Log("++ TrackAnalyticsEvent 1");

		if(SDKEnabled)
        	Analytics.Track(eventType, parameters);
    }

    #endregion

    #region News

    /// <summary>
    /// Called once from Init.
    /// </summary>
    void InitNews()
    {
        DebugExtension.Log("Initialize articles...");
		if(SDKEnabled)
        	HeroCraftSDK.API.ServerArticles.Init(0);
    }

    /// <summary>
    /// Showing and hiding the news are both skipped when either SDKEnabled or sdkDrawEnabled is
    /// false.
    /// </summary>
    public void ShowNews()
    {
        DebugExtension.Log("Show News Wrapper Called");
		if(SDKEnabled && sdkDrawEnabled)
        	ServerArticles.Show();
    }

    public void CloseNews()
    {
        DebugExtension.Log("Hide News Wrapper Called");
		if(SDKEnabled && sdkDrawEnabled)
        	ServerArticles.Hide();
    }

    /// <summary>
    /// This method and IsTouchLocked return the same Core.TouchLocked value, and both return false
    /// whenever the SDK or its drawing is disabled.
    /// </summary>
    public bool IsScreenBlocked()
    {
		if(SDKEnabled && sdkDrawEnabled)
			return Core.TouchLocked();
		else
			return false;
    }

    public bool IsTouchLocked()
    {
		if(SDKEnabled && sdkDrawEnabled)
			return Core.TouchLocked();
		else
			return false;
    }

    /// <summary>
    /// Returns the SDK's result, or false without showing anything when the SDK or its drawing is
    /// disabled.
    /// </summary>
    public bool ShowRateMe()
    {
        DebugExtension.Log("Show Rate Me Wrapper Called");
		if(SDKEnabled && sdkDrawEnabled)
		{
	        bool result =  HeroCraftSDK.API.GUI.ShowRateMe();
			DebugExtension.Log ("Show Rate me Result : " + result);
			return result;
		}else
			return false;
    }
	
    public void ShowMoreGames()
    {
        if (extended_log) DebugExtension.Log("++ ShowMoreGames");
		if(SDKEnabled && sdkDrawEnabled)
        	HeroCraftSDK.API.SocialNetwork.OpenMoreGamesUrl();
    }

    #endregion

    #region Callback methods
    // пришло подтверждение о входе в социальную сеть
    void OnNetworkLoggedIn(int netResult, int network)
    {
		if(SDKEnabled)
		{
        	if (extended_log) DebugExtension.Log("++ OnNetworkLoggedIn");
			
			if(SDKEnabled)
			{
        		// The SDK reports the network as an int. It is cast to the SDK enum and then
        		// mapped, which throws for values outside the mapping.
        		HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler snProfile = (HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler)network;
            	SocialNetworkLoginObserver.RaiseEvent(HCSDKSNTypeToSNType(snProfile), netResult == 0);
			}
		}
    }

    // выход из социальной сети выполнен успешно или с ошибкой
    void OnNetworkLoggedOut(int networkResult, int network)
    {
		if(SDKEnabled)
		{
        	if (extended_log) DebugExtension.Log("++ OnNetworkLoggedOut");

        	// Only result code 0 raises the logout event; any other code is logged, and
        	// subscribers hear nothing.
        	if (networkResult == 0)
        	{
				if(SDKEnabled)
				{
        			HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler snProfile = (HeroCraftSDK.API.SocialNetwork.SocialNetworkProfiler)network;
                	SocialNetworkLogoutObserver.RaiseEvent(HCSDKSNTypeToSNType(snProfile));
				}
        	}
        	else
        	{
            	DebugExtension.LogError("HCSDKWrapper.OnNetworkLoggedOut: Error while logging out");
        	}
		}
    }

    #endregion



    #region Managing draw state



    /// <summary>
    /// The event arguments are the network and the list of users returned for it.
    /// </summary>
    readonly Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>> userInfoObserver = new Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>>();
    public Observer<SocialNetwork.Type, List<SocialNetwork.SocialNetworkUserInfo>> UserInfoObserver { get { return userInfoObserver; } }
    HCSDKSocialNetworksQueue userInfoGetQueue = new HCSDKSocialNetworksQueue();


    /// <summary>
    /// Id returned by Profile.Create in Init; it is -1 until then.
    /// </summary>
    private int currentProfileId = -1;
    /// <summary>
    /// Requests the active profile info for the next queued network. The answer is handled by
    /// OnFriendList, which clears this queue's active entry.
    /// </summary>
    void TryToRequestUserInfo()
    {
        if (!userInfoGetQueue.HasActiveNetwork() && userInfoGetQueue.HasMoreNetworks())
        {
            if (extended_log) DebugExtension.Log("++ TryToRequestUserInfo");

            userInfoGetQueue.ActivateNextNetwork();
				
            if (SDKEnabled)
                Profile.GetActiveProfileInfo(userInfoGetQueue.GetActiveNetwork());
		}		
    }

    public void RequestUserInfo(SocialNetwork.Type netType)
    {
        if (extended_log) DebugExtension.Log("++ RequestUserInfo");
		if(SDKEnabled)
		{
        	SocialNetworkProfiler sNP = SNTypeToHCSDKSNType(netType);
        	userInfoGetQueue.AddNetwork(sNP);
		}
    }

    /// <summary>
    /// Completes the user-info queue: each SDK user is copied into a new game-side info object, and
    /// the list is raised for the active network.
    /// </summary>
    void OnFriendList(HeroCraftSDK.API.SocialNetwork.SNUser[] friends)
    {
        if (extended_log) DebugExtension.Log("++ OnFriendList");
        if (userInfoGetQueue.HasActiveNetwork())
        {
            SocialNetwork.Type snType = HCSDKSNTypeToSNType(userInfoGetQueue.GetActiveNetwork());
            userInfoGetQueue.ResetActiveNetwork();

            List<SocialNetwork.SocialNetworkUserInfo> userInfoList = new List<SocialNetwork.SocialNetworkUserInfo>();
            for (int i = 0; i < friends.Length; ++i)
            {
				SocialNetwork.SocialNetworkUserInfo userInfo = new SocialNetwork.SocialNetworkUserInfo();
				
                userInfo.avatarUrl = friends[i].avatarUrl;
                userInfo.name = friends[i].name;
                userInfo.id = friends[i].id;
                userInfo.scores = friends[i].scores;
                userInfoList.Add(userInfo);
            }

            UserInfoObserver.RaiseEvent(snType, userInfoList);
        }
        else DebugExtension.LogError("HCSDKWrapper.OnFriendList: illegal call");
    }
    
	/// <summary>
	/// Returns null when the download has no bytes. With the SDK disabled it returns a blank
	/// 256x256 texture instead of decoding the data.
	/// </summary>
	public Texture2D LoadTexture(WWW www)
	{
		Texture2D myTexture2D = null;
        byte[] data = www.bytes;
		
		if (data != null)
		{
			if (SDKEnabled)
            	myTexture2D = HeroCraftSDK.API.Graphics.LoadTexture(data);
			else
				myTexture2D = new Texture2D(256, 256);
            if (extended_log) DebugExtension.Log("++ LoadTexture");
		}
		
		return myTexture2D;
	}
	
    /// <summary>
    /// Lowers the counter and turns SDK drawing on once the counter reaches 0 or below. It does
    /// nothing when the SDK is disabled, when drawing is disabled, or while Update manages
    /// rendering through externalRenderSdkManaged.
    /// </summary>
    public void UnlockDrawSDK()
    {
		if(!SDKEnabled)
        	return;
			
        if (externalRenderSdkManaged || !sdkDrawEnabled)
            return;
        --drawLocker;
        DebugExtension.Log("HCSDKWrapper SDKDraw try unlock: " + drawLocker);
        if (drawLocker <= 0)
        {
            DebugExtension.Log("HCSDKWrapper SDKDraw Unlocked");
            if (Core.SDKDraw == false) DebugExtension.Log("unlock now!");
            Core.SDKDraw = true;
        }
    }
    /// <summary>
    /// Raises the counter and turns SDK drawing off while it is above 0. Example: starting at 0,
    /// two locks and one unlock leave 1, so drawing stays off until a second unlock.
    /// </summary>
    public void LockDrawSDK()
    {
		if(!SDKEnabled)
			return;
			
        if (externalRenderSdkManaged || !sdkDrawEnabled)
            return;
        ++drawLocker;
        DebugExtension.Log("HCSDKWrapper SDKDraw try lock: " + drawLocker);
        if (drawLocker > 0)
        {
            DebugExtension.Log("HCSDKWrapper SDKDraw Locked");
            if (Core.SDKDraw == true) DebugExtension.Log("lock now!");
            Core.SDKDraw = false;
        }
    }

    #endregion
}
