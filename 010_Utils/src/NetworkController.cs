/*
 * A Unity component that owns the game client connection. Start connects to the current entry of
 * the address table. Update pumps the client, and if no connection has happened by the time the
 * delay check passes, it tears the client down and moves on to the next entry. Once the index
 * passes the last entry, TryToConnect creates no new client. Connect and disconnect are relayed
 * through observers, and a disconnect is raised only after a connect.
 */
using UnityEngine;
using Network.ClientEngine.GameClient;

public class NetworkController : MonoBehaviour
{
    /// <summary>
    /// Each entry is a pair: [0] is the name passed to GameNetworkClient.Create and [1] is the
    /// default host:port.
    /// </summary>
    private readonly string[][] addresses =
    {
        new string[] { "FullServer", "192.168.0.86:5056" }
    };

    public const string ServerAddressSetting = "ServerAddress";

    private readonly Observer onConnectedObserver = new Observer();
    private readonly Observer onDisconnectedObserver = new Observer();
    /// <summary>
    /// Reset at each connection attempt and checked in Update to decide when to give up on the
    /// current entry.
    /// </summary>
    DelayProcessor delayProcess = new DelayProcessor(5f );

    /// <summary>
    /// With a single entry, the first retry moves the index to 1, and from then on
    /// GetCurrentAddress returns null.
    /// </summary>
    private int currentAddress = 0;

    /// <summary>
    /// Cleared at each attempt and set by OnConnected. It gates both the retry and the disconnect
    /// event.
    /// </summary>
    private bool wasConnected;
    private bool isInitialized;

    public Observer OnConnectedObserver
    {
        get
        {
            return onConnectedObserver;
        }
    }

    public Observer OnDisconnectedObserver
    {
        get
        {
            return onDisconnectedObserver;
        }
    }

    public void Init()
    {
        // Repeated calls are harmless. DeInit lets the factory be set up again later.
        if (!this.isInitialized)
        {
            BattleCommandFactory.Init();
            this.isInitialized = true;
        }
    }

    public void DeInit()
    {
        if (this.isInitialized)
        {
            BattleCommandFactory.Deinit();
            isInitialized = false;
        }
    }

    private void TryToConnect()
    {
        this.wasConnected = false;

        string[] currentAddresses = GetCurrentAddress();

        if (currentAddresses != null)
        {
            this.delayProcess.Reset();
            // The setting ServerAddressSetting, where present, points the connection at another
            // host:port (this machine's server in a run or test).
            string serverAddress = PlayerPrefs.GetString(ServerAddressSetting, currentAddresses[1]);
            DebugExtension.Log("Connecting to " + currentAddresses[0] + " on " + serverAddress + " Time from start " + Time.realtimeSinceStartup );

            GameNetworkClient.Create(currentAddresses[0], serverAddress);
            GameNetworkClient.Instance.Start(this.OnConnected, this.OnDisconnected);
        }
    }

    private void TryToDisconnect()
    {
        if (GameNetworkClient.Instance != null)
        {
            GameNetworkClient.Instance.Finish();
        }
    }

    private void SelectNextAddress()
    {
        if (this.currentAddress < this.addresses.Length)
        {
            currentAddress++;
        }
    }

    private string[] GetCurrentAddress()
    {
        if (this.currentAddress < this.addresses.Length)
        {
            return this.addresses[this.currentAddress];
        }
        else
        {
            return null;
        }
    }

    private void ReconnectToNextAddress()
    {
        this.TryToDisconnect();
        // The old client is finished and destroyed before the index advances and a new client is
        // created.
        GameNetworkClient.Destroy();

        this.SelectNextAddress();

        this.TryToConnect();
    }

    // Use this for initialization
    private void Start()
    {
        this.TryToConnect();
    }

    private void OnApplicationQuit()
    {
        this.TryToDisconnect();
    }

    private void OnConnected()
    {
        this.wasConnected = true;
        this.onConnectedObserver.RaiseEvent();
    }

    private void OnDisconnected()
    {
        // A disconnect that follows a failed attempt is not raised, so listeners see only
        // disconnects that come after a connect.
        if (this.wasConnected)
        {
            this.onDisconnectedObserver.RaiseEvent();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (GameNetworkClient.Instance == null)
        {
            return;
        }

        GameNetworkClient.Instance.Update();

        // The delay is checked only while unconnected, and each time it passes, the client is
        // rebuilt on the next entry.
        if (!this.wasConnected && this.delayProcess.Check(false))
        {
            this.ReconnectToNextAddress();
        }
    }

    private void FixedUpdate()
    {

    }

    private void OnApplicationFocus(bool focus)
    {
    }
}
