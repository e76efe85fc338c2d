/*
 * Login-server request carrying only the Logout subcode; it adds no parameters of its own.
 */
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Login.Requests
{
    internal class LogoutRequest : LoginServerRequest
    {
        public override int SubCode
        {
            get { return SubCodes.Login.Logout; }
        }
    }
}
