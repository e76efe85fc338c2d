/*
 * Handles the logout reply from the login server, with the user-logout return code as success.
 */
namespace Network.ClientEngine.GameClient.Login.Handlers
{
    using Network.Common;
    using Network.Data.Login;

    internal class LogoutResponseHandler : LoginServerResponseHandler
    {
        public LogoutResponseHandler() : base((int)LoginMessageCode.Logout, (short)ClientReturnCode.UserLogout)
        { }
    }
}
