/*
 * The behaviour every connection stage supplies: servicing the peer on update and sending
 * operations.
 */
using ExitGames.Client.Photon;

namespace Network.ClientEngine.Photon.States
{
    public interface IState
    {
        void OnUpdate();
        bool SendOperation(OperationRequest request, bool sendReliable, byte channelId, bool encrypt);
    }
}
