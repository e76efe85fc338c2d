/*
 * Holds one process-wide network client. Create builds it and its Client from a
 * ClientBuilderConfig, Start registers message handlers by reflection and connects, and the host
 * calls Update to pump the Client. The Client's connect and disconnect events pass through the
 * private Connected and Disconnected methods. These create the Player once and reconnect after
 * each disconnect while mClient is set. Finish disconnects and clears mClient, so Start, Update
 * and Finish all need a client that Finish has not already cleared.
 */
using System;
using System.Linq;
using System.Reflection;
using Network.ClientEngine.Builder;
using Network.ClientEngine.Common;
using Network.ClientEngine.Common.Handlers;
using Network.ClientEngine.GameClient.Handlers;

namespace Network.ClientEngine.GameClient
{
    public class GameNetworkClient
    {
        private Client mClient;
        private ILogger mLogger;

        public static GameNetworkClient Create(string serverApplicationName, string serverAddress)
        {
            // A second Create throws until Destroy clears Instance.
            if (Instance != null) throw new InvalidOperationException("Engine has been already created!");

            Instance = new GameNetworkClient(serverApplicationName, serverAddress);

            return Instance;
        }

        public static void Destroy()
        {
            // Destroy only clears Instance and does not disconnect; call Finish first to close the
            // connection.
            Instance = null;
        }

        public static GameNetworkClient Instance { get; private set; }

        private bool mPlayerCreated;

        private Action OnConnected { get; set; }

        private Action OnDisconnected { get; set; }

        public bool Start(Action connected, Action disconnectd, ILogger logger = null)
        {
            OnConnected = connected;
            OnDisconnected = disconnectd;
            // Without a logger a DefaultLogger is used, so GetGlobalLogger returns a non-null
            // logger after Start.
            mLogger = logger ?? new DefaultLogger();
            // Each Start builds and registers a new instance of every matching handler type.
            RegisterHandlers();
            return mClient.Connect();
        }

        public void Update()
        {
            mClient.Update();
        }

        public void Resume()
        {
            // Reconnects only when a client exists and is Disconnected; after Finish this does
            // nothing.
            if (mClient != null && mClient.ClientState == ClientState.Disconnected)
            {
                mClient.Connect();
            }
        }

        public void Finish()
        {
            mClient.Disconnect();
            // Once mClient is null, a later Disconnected callback skips its reconnect.
            mClient = null;
        }

        public ILogger GetGlobalLogger()
        {
            return mLogger;
        }

        private GameNetworkClient(string serverApplicationName, string serverAddress)
        {
            var config = new ClientBuilderConfig
            {
                ApplicationName = serverApplicationName,
                ServerAddress = serverAddress,
                DefaultEventHandler = new GameDefaultEventHandler(),
                DefaultResponseHandler = new GameDefaultResponseHandler(),
                ConnectedDelegate = Connected,
                DisconnectedDelegate = Disconnected
            };
            mClient = ClientBuilder.Build(config);
        }

        /// <summary>
        /// The Player is created on this client's first connect and kept across its reconnects.
        /// </summary>
        private void Connected()
        {
            if (!mPlayerCreated)
            {
                Player.Create(mClient);
                mPlayerCreated = true;
            }
            

			// The host callback runs after Player.Create on the first connect.
			if (OnConnected != null) OnConnected();
        }

        private void Disconnected()
        {
            // A throwing host callback is logged as a warning and not rethrown, so the reconnect
            // below still runs.
            try
            {
                if (OnDisconnected != null) OnDisconnected();
            }
            catch (Exception e)
            {
                GetGlobalLogger().LogWarnign(e.Message);
            }

            // Reconnects after every disconnect until Finish clears mClient.
            if (mClient != null)
            {
                mClient.Connect();    
            }
        }

        private void RegisterHandlers()
        {
            var assembly = Assembly.GetAssembly(typeof(GameNetworkClient));

            var types = assembly.GetTypes();

            // Keeps concrete MessageHandler subclasses whose full name ends in Handler. For
            // example, GetPriceListResponseHandler qualifies, but the abstract
            // EconomicsInfoResponseHandler does not.
            types = types
                .Where(t => t.FullName.EndsWith("Handler") && !t.IsAbstract && t.IsSubclassOf(typeof(MessageHandler))).ToArray();

            foreach (var type in types)
            {
                var constructorInfo = type.GetConstructor(Type.EmptyTypes);

                // GetConstructor with Type.EmptyTypes finds only a public parameterless
                // constructor; types without one are skipped.
                if (constructorInfo == null) continue;

                var handler = constructorInfo.Invoke(null) as MessageHandler;

                if (handler != null) mClient.RegisterHandler(handler);
            }
        }
    }
}
