/*
 * Tests for the client's networking rules, run with the "network" test collection. Most tests
 * build their own clients. One connects to a closed loopback port. One drives a PhotonClient
 * against a thread that plays the server over Protocol, to check how sub codes are packed and
 * routed. One captures Player's requests with a client that only records them, and one checks
 * logger level filtering. The last test uses the shared fixture's server and its connect and
 * disconnect counters to drop the client and watch refused sends and the reconnect.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using Network.ClientEngine.Common;
using Network.ClientEngine.Common.Handlers;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Builder.EconomicsInfo;
using Network.ClientEngine.GameClient.Social.BlackList;
using Network.ClientEngine.Photon;
using Network.Common;
using Logger = Network.ClientEngine.GameClient.Logger;
using Xunit;
using static Tests.Network.NetworkFixture;

namespace Tests.Network
{
    /// <summary>The rules the jobs rest on.</summary>
    [Collection("network")]
    public class NetworkRuleTests
    {
        /// <summary>
        /// Shared fixture supplied by xUnit for the collection; only the last test reads its server
        /// and counters.
        /// </summary>
        private readonly NetworkFixture mNet;

        public NetworkRuleTests(NetworkFixture net) { mNet = net; }

        /// <summary>
        /// Handler whose type, code and sub code are set by the test; it keeps every message routed
        /// to it, so a test can see which (type, code, sub code) key a message reached.
        /// </summary>
        private class Recorder : MessageHandler
        {
            private readonly MessageType mType; private readonly byte mCode; private readonly int? mSubCode;
            public readonly List<IMessage> Got = new List<IMessage>();
            public Recorder(MessageType type, byte code, int? subCode) { mType = type; mCode = code; mSubCode = subCode; }
            public override MessageType Type => mType;
            public override byte Code => mCode;
            public override int? SubCode => mSubCode;
            public override void OnHandleMessage(IMessage message) => Got.Add(message);
            public override void BeforeMessageReceived() { }
            public override void AfterMessageReceived() { }
        }

        /// <summary>
        /// Default event handler that keeps whatever events the client hands it, such as an event
        /// whose sub code matches no registered Recorder.
        /// </summary>
        private class DefaultEvents : DefaultEventHandler
        {
            public readonly List<IMessage> Got = new List<IMessage>();
            public override byte Code => 15; public override int? SubCode => null;
            public override void OnHandleMessage(IMessage message) => Got.Add(message);
            public override void BeforeMessageReceived() { }
            public override void AfterMessageReceived() { }
        }

        /// <summary>
        /// Default response handler that keeps whatever responses the client hands it, such as a
        /// response whose sub code no Recorder matches.
        /// </summary>
        private class DefaultResponses : DefaultResponseHandler
        {
            public readonly List<IMessage> Got = new List<IMessage>();
            public override byte Code => 15; public override int? SubCode => null;
            public override void OnHandleMessage(IMessage message) => Got.Add(message);
            public override void BeforeMessageReceived() { }
            public override void AfterMessageReceived() { }
        }

        /// <summary>
        /// Client that always reports Connected and stores each request instead of sending it, so
        /// Player's requests can be inspected without a network.
        /// </summary>
        private class SendingClient : Client
        {
            public readonly List<Request> Sent = new List<Request>();
            public SendingClient() : base(null, null, null, null) { }
            public override ClientState ClientState => ClientState.Connected;
            public override bool Connect() => true;
            public override void Disconnect() { }
            public override bool SendRequest(Request request, bool sendReliable, bool encrypted) { Sent.Add(request); return true; }
            public override void Update() { }
        }

        /// <summary>
        /// Keeps only the level name of each call that reaches a DoLog method, so the test sees
        /// which calls the level filter let through.
        /// </summary>
        private class RecordingLogger : Logger
        {
            public readonly List<string> Got = new List<string>();
            public RecordingLogger(Level level) : base(level) { }
            protected override void DoLogInfo(string m) => Got.Add("info");
            protected override void DoLogFormatInfo(string m, object[] p) => Got.Add("info");
            protected override void DoLogWarning(string m) => Got.Add("warning");
            protected override void DoLogFormatWarning(string m, object[] p) => Got.Add("warning");
            protected override void DoLogDebug(string m) => Got.Add("debug");
            protected override void DoLogFormatDebug(string m, object[] p) => Got.Add("debug");
            protected override void DoLogError(string m) => Got.Add("error");
            protected override void DoLogFormatError(string m, object[] p) => Got.Add("error");
        }

        [Fact]
        public void ARefusedConnectionLeavesTheClientDisconnectedAndReportsIt()
        {
            // Port 0 lets the system pick a free port. Stopping the listener right away leaves
            // that port closed, so the connect is refused.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            int disconnects = 0;
            var client = new PhotonClient(new DefaultEvents(), new DefaultResponses(), () => { }, () => disconnects++) { ServerAddress = "127.0.0.1:" + port };

            // Connect returns true once the attempt starts; the refusal is only seen later, while
            // Update runs.
            Assert.True(client.Connect());
            Assert.Equal(ClientState.Connecting, client.ClientState);
            // Update is called until the disconnect callback fires or five seconds pass; the next
            // line then checks that it fired exactly once.
            for (var clock = Stopwatch.StartNew(); disconnects == 0 && clock.ElapsedMilliseconds < 5000; Thread.Sleep(1)) client.Update();

            Assert.Equal(1, disconnects);
            Assert.Equal(ClientState.Disconnected, client.ClientState);
        }

        [Fact]
        public void PhotonClientPacksSubCodesAndClientRoutesByThem()
        {
            // The listener takes a free loopback port, and the thread below acts as the server on
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            OperationRequest received = null;
            var server = new Thread(() =>
            {
                using (var tcp = listener.AcceptTcpClient())
                {
                    var stream = tcp.GetStream();
                    // The server expects the client's handshake first and echoes it before any
                    // operation is read.
                    Assert.Same(Protocol.Handshake, Protocol.Read(stream));
                    Protocol.Write(stream, Protocol.Handshake);
                    received = (OperationRequest)Protocol.Read(stream);
                    // The sub code is carried in parameter 0: 1007 matches the response Recorder,
                    // while 9999 below matches nothing and goes to the default handler. The events
                    // work the same way, with sub code 1 going to the Recorder and 2 to the
                    // default.
                    Protocol.Write(stream, new OperationResponse { OperationCode = 4, ReturnCode = 16, DebugMessage = "ok", Parameters = new Dictionary<byte, object> { [0] = 1007, [7] = "x" } });
                    Protocol.Write(stream, new OperationResponse { OperationCode = 4, ReturnCode = -2, Parameters = new Dictionary<byte, object> { [0] = 9999 } });
                    Protocol.Write(stream, new EventData { Code = 4, Parameters = new Dictionary<byte, object> { [0] = 1, [7] = "e" } });
                    Protocol.Write(stream, new EventData { Code = 4, Parameters = new Dictionary<byte, object> { [0] = 2 } });
                    // Blocks on the stream, so the server keeps the connection open while the
                    // client handles the four messages.
                    Protocol.Read(stream);
                }
            }) { IsBackground = true };
            server.Start();

            var defaultEvents = new DefaultEvents();
            var defaultResponses = new DefaultResponses();
            bool connected = false;
            var client = new PhotonClient(defaultEvents, defaultResponses, () => connected = true, () => { }) { ServerAddress = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port };
            var response = new Recorder(MessageType.Response, 4, 1007);
            var evnt = new Recorder(MessageType.Event, 4, 1);
            Assert.True(client.RegisterHandler(response));
            // Registering a second handler with the same type, code and sub code is refused.
            Assert.False(client.RegisterHandler(new Recorder(MessageType.Response, 4, 1007)));
            Assert.True(client.RegisterHandler(evnt));

            Assert.True(client.Connect());
            Assert.Equal(ClientState.Connecting, client.ClientState);
            // Calls Update until the condition holds, and fails the test after five seconds.
            void Until(System.Func<bool> done)
            {
                for (var clock = Stopwatch.StartNew(); !done(); Thread.Sleep(1)) { Assert.True(clock.ElapsedMilliseconds < 5000, "timed out"); client.Update(); }
            }
            Until(() => connected);
            Assert.Equal(ClientState.Connected, client.ClientState);
            var parameters = new Dictionary<byte, object> { [28] = new byte[] { 1 } };
            Assert.True(client.SendRequest(new Request(4, 1007, parameters), true, true));
            // Waits for the event with sub code 2, which the server wrote last on the single
            // stream.
            Until(() => defaultEvents.Got.Count == 1);
            client.Disconnect();
            listener.Stop();

            Assert.Equal(ClientState.Disconnected, client.ClientState);
            Assert.Equal(4, received.OperationCode);
            Assert.Equal(1007, Assert.IsType<int>(received.Parameters[0]));
            // The client puts sub code 1007 into the request it sends, but the caller's dictionary
            // is left without key 0.
            Assert.False(parameters.ContainsKey(0));
            var r = Assert.IsType<Response>(Assert.Single(response.Got));
            Assert.Equal(1007, r.SubCode);
            Assert.Equal(16, r.ReturnCode);
            Assert.Equal("ok", r.DebugMessage);
            // On receipt, parameter 0 is taken out of the parameters and exposed as SubCode, and
            // the other parameters stay.
            Assert.False(r.Parameters.ContainsKey(0));
            Assert.Equal("x", r.Parameters[7]);
            Assert.Equal(9999, Assert.Single(defaultResponses.Got).SubCode);
            Assert.Equal("e", Assert.IsType<Event>(Assert.Single(evnt.Got)).Parameters[7]);
            Assert.Equal(2, Assert.Single(defaultEvents.Got).SubCode);
        }

        [Fact]
        public void PlayerAddsTheSessionIdsOnceBothAreSet()
        {
            // Player.Instance is global state; the saved instance is written back in the finally
            // block so later code sees it again.
            var saved = Player.Instance;
            try
            {
                var client = new SendingClient();
                Player.Create(client);
                // With neither UserId nor SessionId set, the request goes out with no parameters.
                Player.Instance.SentRequest(4, 1007);
                Player.Instance.UserId = "7";
                // Setting only UserId is still not enough: this request is empty too.
                Player.Instance.SentRequest(4, 1007);
                Player.Instance.SessionId = "s";
                // With both ids set, the request gains parameter 5 for UserId and 6 for SessionId,
                // and keeps sub code 1007.
                Player.Instance.SentRequest(4, 1007, new Dictionary<byte, object> { [28] = new byte[0] });
                Assert.Empty(client.Sent[0].Parameters);
                Assert.Empty(client.Sent[1].Parameters);
                Assert.Equal("7", client.Sent[2].Parameters[5]);
                Assert.Equal("s", client.Sent[2].Parameters[6]);
                Assert.Equal(1007, client.Sent[2].SubCode);
            }
            finally
            {
                // Writes the saved instance back through reflection on the Instance property.
                typeof(Player).GetProperty("Instance").SetValue(null, saved);
            }
        }

        [Fact]
        public void LoggerPassesItsOwnLevelOnly()
        {
            // Each of the eight calls below is made at every level. Warnign and Error let through
            // only their own plain and format calls, so Error records ["error", "error"]. Verbose
            // lets all eight through.
            foreach (var level in new[] { Logger.Level.Warnign, Logger.Level.Error, Logger.Level.Verbose })
            {
                var logger = new RecordingLogger(level);
                logger.LogInfo("i"); logger.LogFormatInfo("{0}", 1);
                logger.LogWarnign("w"); logger.LogFormatWarnign("{0}", 1);
                logger.LogDebug("d"); logger.LogFormatDebug("{0}", 1);
                logger.LogError("e"); logger.LogFormatError("{0}", 1);
                if (level == Logger.Level.Verbose) Assert.Equal(8, logger.Got.Count);
                else Assert.Equal(new[] { level == Logger.Level.Error ? "error" : "warning", level == Logger.Level.Error ? "error" : "warning" }, logger.Got);
            }
        }

        [Fact]
        public void RefusedSendReachesTheCallbackAndTheClientReconnects()
        {
            // Login connects through the fixture. The counters are read before the drop so that
            // later increases can be detected.
            var economics = EconomicsInfoManager.Instance;
            Login("refused");
            int connects = mNet.Connects, disconnects = mNet.Disconnects;
            // The server closes its connections, and Pump runs until the fixture has counted a new
            // disconnect.
            mNet.Server.DropClients();
            Pump(() => mNet.Disconnects > disconnects);
            // The client reconnects at once; until the new connection is up a send is refused.
            var refused = Call(ref economics.OnGetResourcesCallback, () => economics.GetResources());
            // The refused send reaches the callback with CannotSendRequest as its code and null as
            // its data.
            Assert.Equal((short)ErrorCode.CannotSendRequest, refused.Item1);
            Assert.Null(refused.Item2);
            // The blacklist request is refused the same way during the same gap.
            var refusedList = Call(ref BlackListManager.Instance.OnGetBlackListCallback, () => BlackListManager.Instance.GetBlackList(0, 10));
            Assert.Equal((short)ErrorCode.CannotSendRequest, refusedList.Item1);
            Assert.Null(refusedList.Item2);
            // Once the fixture has counted a new connect, the same resources request gets through
            // and its callback reports code 16.
            Pump(() => mNet.Connects > connects);
            Assert.Equal(16, Call(ref economics.OnGetResourcesCallback, () => economics.GetResources()).Item1);
        }
    }
}
