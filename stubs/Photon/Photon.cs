// Replacement of the Photon client library (not served by any registry): own code written from
// the calls of 003_NetworkClientEnginePhoton, in the library's namespace. TCP to host:port; the
// wire format is in Protocol.cs. Callbacks run only inside Service(), on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A background thread connects and queues each message read from the stream, and Service()
    /// drains that queue on the caller's thread into the listener, setting the connected and
    /// encryption flags from the status codes it passes on.
    /// </summary>
    public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    public enum StatusCode
    {
        ExceptionOnConnect = 1023,
        Connect = 1024,
        Disconnect = 1025,
        Exception = 1026,
        TimeoutDisconnect = 1040,
        DisconnectByServer = 1041,
        DisconnectByServerUserLimit = 1042,
        DisconnectByServerLogic = 1043,
        EncryptionEstablished = 1048,
        EncryptionFailedToEstablish = 1049
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    public class PhotonPeer
    {
        private readonly IPhotonPeerListener mListener;
        private readonly ConcurrentQueue<object> mIncoming = new ConcurrentQueue<object>();
        private readonly object mLock = new object();
        private TcpClient mTcp;
        private Stream mStream;
        private volatile bool mClosed, mConnected;

        /// <summary>
        /// The protocol argument is ignored and the peer always uses TCP, unlike Photon, whose peer
        /// connects over the protocol it is given.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType) { mListener = listener; }

        public bool IsEncryptionAvailable { get; private set; }

        /// <summary>Starts connecting to "host:port" in the background; the outcome comes from Service().</summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            int colon = serverAddress == null ? -1 : serverAddress.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(serverAddress.Substring(colon + 1), out int port)) return false;
            string host = serverAddress.Substring(0, colon);
            new Thread(() => Run(host, port)) { IsBackground = true }.Start();
            return true;
        }

        private void Run(string host, int port)
        {
            var tcp = new TcpClient { NoDelay = true };
            // Servers are reached on this machine only: any other address is refused.
            try { tcp.Connect(Array.Find(Dns.GetHostAddresses(host), IPAddress.IsLoopback) ?? throw new SocketException(), port); }
            catch (Exception) { tcp.Dispose(); mIncoming.Enqueue(StatusCode.ExceptionOnConnect); return; }
            lock (mLock)
            {
                if (mClosed) { tcp.Dispose(); return; }
                mTcp = tcp; mStream = tcp.GetStream();
            }
            mIncoming.Enqueue(StatusCode.Connect);
            try
            {
                object message;
                while ((message = Protocol.Read(mStream)) != null)
                    mIncoming.Enqueue(message == Protocol.Handshake ? StatusCode.EncryptionEstablished : message);
                mIncoming.Enqueue(StatusCode.DisconnectByServer);
            }
            catch (Exception) { mIncoming.Enqueue(StatusCode.Exception); }
        }

        /// <summary>Closes the connection; reports nothing, and Service() delivers nothing more.</summary>
        public void Disconnect()
        {
            lock (mLock) { mClosed = true; mTcp?.Dispose(); }
        }

        /// <summary>Asks the server for the handshake; EncryptionEstablished follows from Service().</summary>
        public bool EstablishEncryption()
        {
            return Send(Protocol.Handshake);
        }

        public void Service()
        {
            while (!mClosed && mIncoming.TryDequeue(out object item))
            {
                if (item is StatusCode status)
                {
                    if (status == StatusCode.Connect) mConnected = true;
                    else if (status == StatusCode.EncryptionEstablished) IsEncryptionAvailable = true;
                    else mConnected = false;
                    mListener.OnStatusChanged(status);
                }
                else if (item is OperationResponse response) mListener.OnOperationResponse(response);
                else if (item is EventData eventData) mListener.OnEvent(eventData);
            }
        }

        /// <summary>Sends the request; false when not connected or when encryption is asked for before it is up.</summary>
        public bool OpCustom(OperationRequest operationRequest, bool sendReliable, byte channelId, bool encrypt)
        {
            // sendReliable and channelId are ignored: every request goes on the one TCP stream,
            // whereas Photon uses them for reliability and channels.
            return (!encrypt || IsEncryptionAvailable) && Send(operationRequest);
        }

        private bool Send(object message)
        {
            lock (mLock)
            {
                if (mClosed || !mConnected || mStream == null) return false;
                try { Protocol.Write(mStream, message); return true; }
                catch (Exception) { mConnected = false; mIncoming.Enqueue(StatusCode.Exception); return false; }
            }
        }
    }
}
