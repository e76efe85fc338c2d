/*
 * States a Client reports through its abstract ClientState property.
 */
namespace Network.ClientEngine.Common {
    public enum ClientState {
        Disconnected,
        Connecting,
        Connected,
        None
    }
}
