/*
 * Connects the engine's Client to a Photon peer and translates messages in both directions.
 * Connect creates a UDP peer and enters a waiting state. The peer's status callbacks then drive
 * the rest: Connect starts encryption, EncryptionEstablished moves to Connected, and each listed
 * failure tears the connection down. The current State object decides whether Update services the
 * peer and whether sends reach it, and every transition replaces State with a new object. A
 * sub-code travels as parameter key 0, added on send and stripped on receive.
 */
using System;
using System.Collections.Generic;
using Network.ClientEngine.Common;
using Network.ClientEngine.Common.Handlers;
using Network.Common;

namespace Network.ClientEngine.Photon
{
    public class PhotonClient : Client, ExitGames.Client.Photon.IPhotonPeerListener
    {
        /// <summary>
        /// Parameter key reserved for the sub-code in both outgoing requests and incoming responses
        /// and events.
        /// </summary>
        private const byte SubOperationCodeParameter = 0;

        #region Constructors

        public PhotonClient(DefaultEventHandler defaultEventHandler, DefaultResponseHandler defaultResponseHandler, OnConnected connectedDelegate, OnDisconnected disconnectedDelegate)
        : base(defaultEventHandler, defaultResponseHandler, connectedDelegate, disconnectedDelegate)
        {
            // Starting in Disconnected means Update does nothing and SendRequest returns true
            // without sending until Connect succeeds.
            State = new States.Disconnected(this);
        }

        #endregion

        public ExitGames.Client.Photon.PhotonPeer Peer { get; protected set; }
        public States.State State { get; protected set; }

        #region Properties

        public string ApplicationName { get; set; }
        public string ServerAddress { get; set; }
        public override ClientState ClientState => State.ClientState;

        #endregion

        #region Public methods

        public override bool Connect()
        {
            // The client passes itself as listener, so this peer's status, response and event
            // callbacks come back to this object.
            Peer = new ExitGames.Client.Photon.PhotonPeer(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);

            bool connected = Peer.Connect(ServerAddress, ApplicationName);

            // If the connect call fails, State is left unchanged, normally Disconnected.
            if (connected)
            {
                State = new States.WaitingForConnection(this);
            }
            return connected;
        }

        public override void Disconnect()
        {
            if (Peer != null)
            {
                Peer.Disconnect();
            }

            // State is reset even when no peer exists, and the Peer reference itself is kept.
            State = new States.Disconnected(this);
        }

        public override bool SendRequest(Request request, bool sendReliable, bool encrypted)
        {
            // Copying leaves the caller's Parameters untouched when the sub-code is added.
            Dictionary<byte, object> dictionary = new Dictionary<byte, object>(request.Parameters);

            if (request.SubCode != null)
            {
                // Dictionary.Add throws ArgumentException if the request already uses key 0.
                dictionary.Add(SubOperationCodeParameter, request.SubCode.Value);
            }

            ExitGames.Client.Photon.OperationRequest operationRequest = new ExitGames.Client.Photon.OperationRequest
            {
                OperationCode = request.Code,
                Parameters = dictionary
            };

            // Always sent on channel 0; the state decides whether it reaches the peer.
            return State.SendOperation(operationRequest, sendReliable, 0, encrypted);
        }

        public override void Update()
        {
            State.OnUpdate();
        }

        #endregion

        #region Implementation of IPhotonPeerListener

        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
        {
        }

        public void OnOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
        {
            // Key 0 is lifted out as the sub-code and the rest is passed on, so {0: 5, 3: "x"}
            // becomes subCode 5 with {3: "x"}; a non-int value at key 0 makes the cast throw.
            Dictionary<byte, object> dictionary = new Dictionary<byte, object>(operationResponse.Parameters);
            int? subCode = null;

            if (dictionary.ContainsKey(SubOperationCodeParameter))
            {
                subCode = (int)dictionary[SubOperationCodeParameter];
                dictionary.Remove(SubOperationCodeParameter);
            }

            HandleMessage(new Response(operationResponse.OperationCode, subCode, dictionary, operationResponse.DebugMessage, operationResponse.ReturnCode));
        }

        public void OnStatusChanged(ExitGames.Client.Photon.StatusCode statusCode)
        {
            switch (statusCode)
            {
                case ExitGames.Client.Photon.StatusCode.Connect:
                    // The client counts as connected only once encryption is established, not on
                    // the raw connect.
                    Peer.EstablishEncryption();
                    break;
                case ExitGames.Client.Photon.StatusCode.DisconnectByServer:
                case ExitGames.Client.Photon.StatusCode.DisconnectByServerLogic:
                case ExitGames.Client.Photon.StatusCode.DisconnectByServerUserLimit:
                case ExitGames.Client.Photon.StatusCode.TimeoutDisconnect:
                case ExitGames.Client.Photon.StatusCode.Disconnect:
                case ExitGames.Client.Photon.StatusCode.Exception:
                case ExitGames.Client.Photon.StatusCode.ExceptionOnConnect:
                case ExitGames.Client.Photon.StatusCode.EncryptionFailedToEstablish:
                    // State is reset before the delegate runs, so handlers already see ClientState
                    // Disconnected.
                    Disconnect();
                    mDisconnectedDelegate?.Invoke();

                    break;
                case ExitGames.Client.Photon.StatusCode.EncryptionEstablished:
                    // Only this status enters Connected.
                    State = new States.Connected(this);
                    mConnectedDelegate?.Invoke();
                    break;
                // Any status not listed, including unexpected ones such as queue warnings, leaves
                // the connection as it is.
                default:
                    break;
            }
        }

        public void OnEvent(ExitGames.Client.Photon.EventData eventData)
        {
            // Same key-0 extraction as for responses, applied to server events.
            Dictionary<byte, object> dictionary = new Dictionary<byte, object>(eventData.Parameters);
            int? subCode = null;

            if (dictionary.ContainsKey(SubOperationCodeParameter))
            {
                subCode = (int)dictionary[SubOperationCodeParameter];
                dictionary.Remove(SubOperationCodeParameter);
            }

            HandleMessage(new Event(eventData.Code, subCode, dictionary));
        }

        #endregion
    }
}
