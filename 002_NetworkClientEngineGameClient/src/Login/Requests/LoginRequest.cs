/*
 * Login request that puts the password and the email under their own NetworkParameterCode keys and
 * is identified by the Login subcode.
 */
using System;
using Network.ClientEngine.GameClient.Login.Requests;
using Network.Data.Common;
using Network.Data.Login;

namespace Network.ClientEngine.GameClient.Login.Requests
{
    class LoginRequest : LoginServerRequest
    {
        public LoginRequest(String email, String password) : base()
        {
            Parameters.Add((byte)NetworkParameterCode.Password, password);
            Parameters.Add((byte)NetworkParameterCode.Email, email);
        }

        public override int SubCode
        {
            get { return (int)LoginMessageCode.Login; }
        }
    }
}
