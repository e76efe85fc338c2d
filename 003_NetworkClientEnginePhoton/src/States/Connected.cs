/*
 * The active state once encryption is established. Each Update services the peer, requests are
 * sent through OpCustom on the given channel with the reliability and encryption flags, and
 * ClientState is reported as Connected.
 */
using Network.ClientEngine.Common;
using ExitGames.Client.Photon;

namespace Network.ClientEngine.Photon.States
{
    public class Connected : State
    {
        public Connected(PhotonClient client) : base(client)
        {
        }

        public override void OnUpdate()
        {
            // Servicing the peer here is what lets the client exchange messages after connecting.
            mClient.Peer.Service();
        }

        public override bool SendOperation(OperationRequest request, bool sendReliable, byte channelId, bool encrypt)
        {
            return mClient.Peer.OpCustom(request, sendReliable, channelId, encrypt);
        }

        public override ClientState ClientState => ClientState.Connected;
    }
}
