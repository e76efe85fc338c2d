/*
 * Covers the time between a successful Peer.Connect and EncryptionEstablished. Each Update
 * services the peer so the connect and encryption handshake can proceed. Operations can already be
 * sent, and ClientState is reported as Connecting.
 */
using Network.ClientEngine.Common;
using ExitGames.Client.Photon;

namespace Network.ClientEngine.Photon.States
{
    public class WaitingForConnection : State
    {
        public WaitingForConnection(PhotonClient client) : base(client)
        {
        }

        public override void OnUpdate()
        {
            // Without servicing here, the peer's status callbacks that move the client on would
            // not arrive.
            mClient.Peer.Service();
        }

        public override bool SendOperation(OperationRequest request, bool sendReliable, byte channelId, bool encrypt)
        {
            return mClient.Peer.OpCustom(request, sendReliable, channelId, encrypt);
        }

        public override ClientState ClientState => ClientState.Connecting;
    }
}
