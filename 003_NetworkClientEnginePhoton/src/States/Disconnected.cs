/*
 * Keeps the base behaviour: Update does nothing, sends return true without using the peer, and
 * ClientState is reported as Disconnected.
 */
using Network.ClientEngine.Common;

namespace Network.ClientEngine.Photon.States
{
    public class Disconnected : State
    {
        public Disconnected(PhotonClient client) : base(client)
        {
        }

        public override ClientState ClientState => ClientState.Disconnected;
    }
}
