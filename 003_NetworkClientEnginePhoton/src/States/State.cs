/*
 * Base for the client's states. It holds the owning client and supplies defaults: nothing happens
 * on update, a send reports success without sending, and ClientState is None.
 */
using Network.ClientEngine.Common;
using ExitGames.Client.Photon;

namespace Network.ClientEngine.Photon.States
{
    public class State : IState
    {
        protected readonly PhotonClient mClient;

        protected State(PhotonClient client)
        {
            mClient = client;
        }

        public virtual void OnUpdate()
        {
        }

        public virtual bool SendOperation(OperationRequest request, bool sendReliable, byte channelId, bool encrypt)
        {
            // Reports success even though nothing is sent.
            return true;
        }

        public virtual ClientState ClientState => ClientState.None;
    }
}
