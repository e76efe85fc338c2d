/*
 * Monitors internet reachability and tells listeners when the app goes online or offline. Update
 * starts the ConnectionDetector coroutine while CheckConnection is true and stops it when it is
 * false; CheckConnection is cleared in Awake and then follows the application pause state. Each
 * detector cycle waits for the ping plugin, classifies the result and, on a status change, shows
 * or hides the no-connection box and raises the online status observer. A separate login box
 * clears IsReady until a retry confirms the main social network. The object survives scene loads.
 */
using System.Collections;
using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Control net dialog. Network Detecting and waitng for net connection status. 
/// Change statuses for another scene (waiting for connection).
/// </summary>
public class NetDialogController : SingletonMonoBehaviour<NetDialogController>
{
    // Data
    [SerializeField]
    private HCPlatformDependency networkDetect;
    /// <summary>
    /// This box shows the no-internet message, while messageBoxGC shows the login message with an
    /// OK button.
    /// </summary>
    [SerializeField]
    private UIMessageBox messageBox;
    [SerializeField]
    private UIMessageBox messageBoxGC;

    [SerializeField]
    private string noGameCenterMessage;
    [SerializeField]
    private string noInternetConnectionMessage;
    public enum HEICStatus
    {
        heICDetecting,              // Information about net status is undefined
        heICConnectionPresent,      // Connection is available
        heICConnectionLose,         // Connection is lost
    }
    /// <summary>
    /// Compared with each new result, so the box and events react only to changes.
    /// </summary>
    private HEICStatus currentICStatus;
    /// <summary>
    /// Null while no detector runs; Update relies on this to start or stop a single coroutine.
    /// </summary>
    private Coroutine connectionDetector;

    // Test data

    private bool enableNetworkDetect = true;

    /// <summary>
    /// Longest total wait in seconds for a ping to finish, counted in steps of requestTimeStep.
    /// </summary>
    [SerializeField]
    private float requestTimeout = 5.0f;
    [SerializeField]
    private float requestTimeStep = 1.0f;

    /// <summary>
    /// Compared with the plugin's ping delay; a delay from 0 up to just below this counts as
    /// connected.
    /// </summary>
    [SerializeField]
    private float pingTimeout = 5000;

    private bool isNullConnection;

    private readonly Observer<bool> onlineStatusObserver = new Observer<bool>();

    [DefaultValue(true)]
    public static bool IsReady { get; private set; }

    /// <summary>
    /// Marks that readiness has been decided, so Update's default of IsReady = true applies only if
    /// the login box has not been shown first.
    /// </summary>
    private bool readyInitialized;

    // Public property.
    public static bool CheckConnection
    {
        get;
        set; 
    }

    protected override void Awake()
    {
        base.Awake();

        // Detection stays off until CheckConnection becomes true, and the status starts as
        // undefined.
        CheckConnection = false;
        currentICStatus = HEICStatus.heICDetecting;

        // Test deteching tab.
        networkDetect.GetValue(ref enableNetworkDetect);

        // Keeps the detector and its observer alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    private float nextConnectTime;

    private void Start()
    {
        // Both message boxes start hidden.
        messageBox.gameObject.SetActive(false);
        messageBoxGC.gameObject.SetActive(false);
    }
    private IEnumerator ConnectionDetector()
    {
        // onQuitDetect is set only when the application quits, so otherwise the loop runs until
        // Update stops the coroutine.
        while (!onQuitDetect)
        {
            Debug.LogWarning("NetDialogController : Start Detector Cycle");

            // Request time-outs.
            float accumulatedWaitTime = 0;
            // Assumed done unless the wait loop below times out.
            bool isDone = true;
            // Example: with a timeout of 5 and a step of 1, the loop waits six times and gives up
            // when the accumulated time reaches 6.
            while (!Utils.PingPluginWrapper.Instance.IsDone())
            {
                if (accumulatedWaitTime > requestTimeout)
                {
                    isDone = false;
                    Debug.LogWarning("NetDialogController : isDone Timeout, Break");
                    break;
                }

                Debug.LogWarning("NetDialogController : Accumulating isDone Time");
                accumulatedWaitTime += requestTimeStep;
                yield return new WaitForSeconds(requestTimeStep);
            }

            // Paces the cycles: even when the ping has already finished, each cycle lasts at least
            // one step.
            yield return new WaitForSeconds(requestTimeStep);

            HEICStatus icStatus;
            if (isDone)
            {
                int delayPing = Utils.PingPluginWrapper.Instance.GetPingDelay();
                Debug.LogWarning("NetDialogController : Getting Ping Delay : " + delayPing);
                // A negative delay, or one at or above pingTimeout, counts as lost; with the
                // default 5000, both -1 and 6000 count as lost.
                if (delayPing >= 0 && delayPing < pingTimeout)
                    icStatus = HEICStatus.heICConnectionPresent;
                else
                    icStatus = HEICStatus.heICConnectionLose;
            }
            else
            {
                icStatus = HEICStatus.heICConnectionLose;
            }

            Debug.LogWarning("NetDialogController : Old IC Status : " + currentICStatus + " New IC Status : " + icStatus);

            // The first result after Update resets the status to detecting always counts as a
            // change and raises an event.
            if (currentICStatus != icStatus)
            {
                Debug.LogWarning("NetDialogController : Switch icStatus Processing");

                switch (icStatus)
                {
                    case HEICStatus.heICConnectionLose:
                        if (messageBox.IsBoxVisible())
                        {
                            messageBox.HideBox();
                        }
                        messageBox.ShowBox(noInternetConnectionMessage);
                        OnlineStatusObserver.RaiseEvent(false);

                        Debug.LogWarning("NetDialogController : Process Lose Connection");

                        break;

                    case HEICStatus.heICConnectionPresent:
                        if (messageBox.IsBoxVisible())
                        {
                            messageBox.HideBox();
                        }
                        OnlineStatusObserver.RaiseEvent(true);
                        
                        Debug.LogWarning("NetDialogController : Process Connected");

                        break;
                }

                currentICStatus = icStatus;
            }

            Debug.LogWarning("NetDialogController : End Detector Cycle");
        }

        yield return null;
    }

    private float reconnectDelay = 5.0f;

    /// <summary>
    /// Update net status on application paused.
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
	{
        // Resuming enables detection and pausing disables it; Update starts or stops the coroutine
        // on its next run.
        CheckConnection = !pauseStatus;
    }

    /// <summary>
    /// Static and set only on application quit; it ends the detector loop after its current cycle.
    /// </summary>
    private static bool  onQuitDetect = false;
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public Observer<bool> OnlineStatusObserver
    { 
        get { return onlineStatusObserver; }
    }

    /// <summary>
    /// Shows the login box with an OK button that calls RecheckConnection, and keeps Update from
    /// setting IsReady to true by itself.
    /// </summary>
    public void ShowNetworkConnectionDialog()
    {
        /// Loggins Display.
        messageBoxGC.ShowBox(noGameCenterMessage, UIMessageBox.BtnOk, (WeakDelegate<int>)new WeakDelegate<int>._Delegate(RecheckConnection));
        // Cleared until RecheckConnection succeeds.
        readyInitialized = true;
        IsReady = false;
    }

    #region NetStatus_Scripts
    /// <summary>
    /// Recheck loggin status / net connection status.
    /// </summary>
    /// <param name="BtnId"></param>
    private void RecheckConnection(int BtnId)
    {
        // Only button ID 1 is handled; if the main network still fails, a new login is attempted
        // and the box stays up.
        if (BtnId == 1)
        {
            if (SocialNetworksManager.Instance.CheckMainNetwork())
            {
                IsReady = true;
                messageBoxGC.HideBox();
            }
            else
            {
                SocialNetworksManager.Instance.TryLoginAgain();
                nextConnectTime = Time.time + reconnectDelay;
            }
        }
    }

    #endregion
    
    #region 				Update
	void Update()
    {
		// Change state.
		if (enableNetworkDetect && !IsReady && !readyInitialized)
        {
            // Runs once, and only with detection enabled: if nothing else has decided readiness,
            // the controller becomes ready.
            IsReady = true;
            readyInitialized = true;
        }

        // Do somthing with reachability
        if (enableNetworkDetect)
        {
            // The status is reset when the detector starts, so its first result raises an event.
            if (CheckConnection && connectionDetector == null)
            {
                Debug.Log("NetDialogController : Start Connection Detection");

                currentICStatus = HEICStatus.heICDetecting;
                connectionDetector = StartCoroutine(ConnectionDetector());
            }

            if (!CheckConnection && connectionDetector != null)
            {
                Debug.Log("NetDialogController : Close Connection Detection");

                StopCoroutine(connectionDetector);
                connectionDetector = null;
            }
        }
    }
    #endregion

	void OnApplicationQuit()
	{
        onQuitDetect = true;
	}

    public HEICStatus GetStatus()
    {
        // With detection disabled the status is always reported as connected.
        HEICStatus connectionStatus = HEICStatus.heICConnectionPresent;
       
        // Test updating.
        if (enableNetworkDetect)
        {
            connectionStatus = currentICStatus;
        }

        return connectionStatus;
    }

    public bool IsOnline()
    {       
        // Unlike GetStatus, this reads the tracked status even when detection is disabled; in that
        // case the status stays at detecting and this returns false.
        return currentICStatus == HEICStatus.heICConnectionPresent;
    }
}
