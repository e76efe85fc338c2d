/*
 * Turns a ClientBuilderConfig into a ready Client. Build hands the handlers and the connect and
 * disconnect delegates to a PhotonClient constructor, then sets the application name and server
 * address.
 */
using Network.ClientEngine.Common;
using Network.ClientEngine.Common.Handlers;
using Network.ClientEngine.Photon;

namespace Network.ClientEngine.Builder
{
    /// <summary>
    /// What a client is built from: the server to reach and the handlers and delegates it reports to.
    /// </summary>
    public class ClientBuilderConfig
    {
        public string ApplicationName { get; set; }
        public string ServerAddress { get; set; }
        public DefaultEventHandler DefaultEventHandler { get; set; }
        public DefaultResponseHandler DefaultResponseHandler { get; set; }
        public Client.OnConnected ConnectedDelegate { get; set; }
        public Client.OnDisconnected DisconnectedDelegate { get; set; }
    }

    public static class ClientBuilder
    {
        public static Client Build(ClientBuilderConfig config)
        {
            // The object initializer runs after the constructor, so the constructor sees
            // ApplicationName and ServerAddress unset; a null config throws NullReferenceException
            // here.
            return new PhotonClient(config.DefaultEventHandler, config.DefaultResponseHandler, config.ConnectedDelegate, config.DisconnectedDelegate)
            {
                ApplicationName = config.ApplicationName,
                ServerAddress = config.ServerAddress
            };
        }
    }
}
