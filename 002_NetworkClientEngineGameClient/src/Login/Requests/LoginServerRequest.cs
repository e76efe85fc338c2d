/*
 * Base for login-server requests. Code is fixed here, and each subclass supplies its sub-code and
 * parameters.
 */
using Network.ClientEngine.GameClient.Requests;
using Network.Data.Login;

namespace Network.ClientEngine.GameClient.Login.Requests
{
    internal abstract class LoginServerRequest : ClientRequest
    {
        public override byte Code
        {
            get { return (byte)PlayerMessageCode.LoginServer; }
        }
    }
}
