using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Login;
using Network.Data.Common;
using ServerStandIn;
using Xunit;

namespace Tests.Network
{
    /// <summary>
    /// This name matches [Collection("network")] on the test classes. xUnit creates NetworkFixture
    /// once for the collection and runs those classes one after another.
    /// </summary>
    [CollectionDefinition("network")]
    public class NetworkCollection : ICollectionFixture<NetworkFixture> { }

    /// <summary>One server stand-in on a free loopback port and the one GameNetworkClient (a singleton) for
    /// all network tests; the tests run one after another in the "network" collection.</summary>
    public class NetworkFixture : IDisposable
    {
        /// <summary>
        /// Static, so RawUser can register itself without a fixture reference. Pump services every
        /// entry, and Dispose disconnects them all and empties the list.
        /// </summary>
        public static readonly List<RawUser> RawUsers = new List<RawUser>();
        public readonly GameServer Server = new GameServer();
        public string Address;
        /// <summary>
        /// Counters bumped by the client's connect and disconnect callbacks. The constructor waits
        /// until Connects reaches 1.
        /// </summary>
        public int Connects, Disconnects;

        public NetworkFixture()
        {
            // Port 0 lets the server take a free port, and Address is built from the port it got.
            Server.Start(0);
            Address = "127.0.0.1:" + Server.Port;
            // A game test may have left the game's own client behind.
            GameNetworkClient.Instance?.Finish();
            GameNetworkClient.Destroy();
            // Create and Start must both succeed. Pump then drives the client until the connect
            // callback has run once.
            Assert.True(GameNetworkClient.Create("FullServer", Address).Start(() => Connects++, () => Disconnects++));
            Pump(() => Connects == 1);
        }

        public void Dispose()
        {
            // Raw users are disconnected before the client and server stop. The list is cleared
            // because it is static and would otherwise outlive the fixture.
            foreach (var u in RawUsers) u.Peer.Disconnect();
            RawUsers.Clear();
            GameNetworkClient.Instance.Finish();
            GameNetworkClient.Destroy();
            Server.Stop();
        }

        /// <summary>Pumps the client (and the raw users) until the condition holds; fails after 5 s.</summary>
        public static void Pump(Func<bool> until)
        {
            // The 5 s limit is wall-clock time, checked before each round. A condition that never
            // holds fails with "timed out" instead of hanging the run.
            var clock = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(5), "timed out");
                GameNetworkClient.Instance.Update();
                // Iterates a copy, so RawUsers can change during servicing without breaking the
                // loop.
                foreach (var u in RawUsers.ToArray()) u.Peer.Service();
                Thread.Sleep(1);
            }
        }

        /// <summary>Sets a manager callback, sends, pumps until the callback fires and returns its arguments.</summary>
        public static Tuple<short, T> Call<T>(ref Action<short, T> callback, Action send)
        {
            // The callback is passed by ref, so the lambda is stored in the manager's own field.
            // got stays null until the first response, and the tuple holds (return code, data).
            Tuple<short, T> got = null;
            callback = (code, data) => got = Tuple.Create(code, data);
            send();
            Pump(() => got != null);
            return got;
        }

        public static short Call(ref Action<short> callback, Action send)
        {
            // A nullable short tells "no answer yet" apart from a real return code of 0.
            short? got = null;
            callback = code => got = code;
            send();
            Pump(() => got != null);
            return got.Value;
        }

        /// <summary>
        /// For events the server pushes. T is a class, so null means nothing has arrived yet; send
        /// may be a RawUser request that makes the server push the event to this client.
        /// </summary>
        public static T Event<T>(ref Action<T> callback, Action send) where T : class
        {
            T got = null;
            callback = data => got = data;
            send();
            Pump(() => got != null);
            return got;
        }

        /// <summary>Registers and logs in a new user through LoginManager; returns its character id.</summary>
        public static ulong Login(string name)
        {
            // The GUID makes each email unique, since the one server keeps the users registered by
            // earlier tests.
            string email = name + "." + Guid.NewGuid().ToString("N") + "@test";
            // Registration must answer 1. The login callback takes three arguments, so it is wired
            // by hand instead of through Call; code 0 means no answer yet, and only 2 is accepted.
            Assert.Equal(1, Call(ref LoginManager.Instance.OnUserRegisteredCallback, () => LoginManager.Instance.RegisterUser(email, "pw")));
            short code = 0;
            LoginManager.Instance.OnUserLoggedInCallback = (c, completed, time) => code = c;
            LoginManager.Instance.LoginUser(email, "pw");
            Pump(() => code != 0);
            Assert.Equal(2, code);
            return ulong.Parse(Player.Instance.UserId);
        }
    }

    /// <summary>A second player, speaking straight through the replacement peer.</summary>
    public class RawUser : IPhotonPeerListener
    {
        /// <summary>
        /// The peer uses this object as its listener, so responses, events and status changes
        /// arrive through the interface methods below whenever Pump services it.
        /// </summary>
        public readonly PhotonPeer Peer;
        public readonly List<EventData> Events = new List<EventData>();
        /// <summary>
        /// Responses in arrival order. Send returns the first one that arrives after the count it
        /// saw before sending.
        /// </summary>
        private readonly List<OperationResponse> mResponses = new List<OperationResponse>();
        private bool mReady;
        private string mUserId, mSessionId;

        public RawUser(string address, string name)
        {
            Peer = new PhotonPeer(this, ConnectionProtocol.Udp);
            NetworkFixture.RawUsers.Add(this);
            // After Connect, pumping continues until OnStatusChanged reports that encryption is
            // established. Requests are only sent after that.
            Assert.True(Peer.Connect(address, "FullServer"));
            NetworkFixture.Pump(() => mReady);
            string email = name + "." + Guid.NewGuid().ToString("N") + "@test";
            // Registers, then logs in, with raw operation 2 and sub-codes 1000 and 1001. The login
            // response supplies the ids under keys 5 and 6, and Send adds them to every later
            // request.
            Assert.Equal(1, Send(2, 1000, null, new Dictionary<byte, object> { [3] = "pw", [4] = email }).ReturnCode);
            var login = Send(2, 1001, null, new Dictionary<byte, object> { [3] = "pw", [4] = email });
            mUserId = (string)login.Parameters[5];
            mSessionId = (string)login.Parameters[6];
        }

        public ulong Id => ulong.Parse(mUserId);

        public OperationResponse Send(byte op, int sub, ClientData data = null, Dictionary<byte, object> parameters = null)
        {
            // Key 0 always gets the sub-code, overwriting any value the caller gave. The caller's
            // dictionary is changed in place. Send(8, 1004) after login sends {0: 1004, 5: user
            // id, 6: session id}.
            parameters = parameters ?? new Dictionary<byte, object>();
            parameters[0] = sub;
            if (mUserId != null) { parameters[5] = mUserId; parameters[6] = mSessionId; }
            if (data != null) parameters[28] = NetworkDataPacker.ToByteArray(data);
            // The count is taken before sending, so the response returned belongs to this request,
            // as long as only one request is outstanding at a time.
            int count = mResponses.Count;
            Assert.True(Peer.OpCustom(new OperationRequest { OperationCode = op, Parameters = parameters }, true, 0, true));
            NetworkFixture.Pump(() => mResponses.Count > count);
            return mResponses[count];
        }

        /// <summary>
        /// Unpacks the body under key 28, the same key Send packs a ClientData into.
        /// </summary>
        public T Data<T>(Dictionary<byte, object> parameters) => (T)NetworkDataPacker.FromByteArray((byte[])parameters[28]);

        public T WaitEvent<T>(int sub)
        {
            // Waits for an event whose key 0 equals sub, then removes the first match, so a second
            // wait for the same sub-code needs a new event. Events with other sub-codes stay
            // queued.
            NetworkFixture.Pump(() => Events.Any(e => (int)e.Parameters[0] == sub));
            var found = Events.First(e => (int)e.Parameters[0] == sub);
            Events.Remove(found);
            return Data<T>(found.Parameters);
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnOperationResponse(OperationResponse operationResponse) => mResponses.Add(operationResponse);
        public void OnEvent(EventData eventData) => Events.Add(eventData);

        public void OnStatusChanged(StatusCode statusCode)
        {
            // Encryption is requested as soon as the connection is up. mReady becomes true through
            // |= and never goes back to false.
            if (statusCode == StatusCode.Connect) Peer.EstablishEncryption();
            mReady |= statusCode == StatusCode.EncryptionEstablished;
        }
    }
}
