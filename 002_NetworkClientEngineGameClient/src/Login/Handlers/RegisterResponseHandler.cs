/*
 * Handles the register response. It has no DefaultData override, so a response without data
 * reaches the callback as null.
 */
using Network.Data.Common;
using Network.Data.Login;

namespace Network.ClientEngine.GameClient.Login.Handlers
{
    internal class RegisterResponseHandler : LoginServerResponseHandler
    {
        public RegisterResponseHandler()
            : base((int)LoginServerMessageCode.Register, (short)ResultCode.RegisterSucceed)
        {}
    }
}
