/*
 * Builds the register request. It sends the email and password as two separate raw parameters
 * under their own codes, not as a packed data object.
 */
using Network.Data.Login;

namespace Network.ClientEngine.GameClient.Login.Requests
{
    internal class RegisterRequest : LoginServerRequest
    {
        public RegisterRequest(string email, string password)
        {
            Parameters.Add((byte)RegisterRequestParameterCode.Password, password);
            Parameters.Add((byte)RegisterRequestParameterCode.Email, email);
        }

        public override int SubCode
        {
            get
            {
                return (int)LoginServerMessageCode.Register;
            }
        }
    }
}
