/*
 * Singleton front end for account registration, login and logout. Each public method builds one
 * login request and sends it with OnLoginMessageReceived as its reply callback, and the same
 * method is also subscribed to the static LoginServerResponseHandler event. The dispatcher
 * switches on the subcode and invokes the matching public callback with the server result code.
 * The callbacks start as empty lambdas, so callers can replace any of them without null checks.
 */
using Network.ClientEngine.GameClient.Login.Handlers;
using Network.ClientEngine.GameClient.Login.Requests;
using Network.Data.Common;
using Network.Data.Login;
using System;

namespace Network.ClientEngine.GameClient.Login
{
    public class LoginManager
    {
        public static LoginManager Instance { get; private set; }

        /// <summary>
        /// Assigning a new delegate replaces the previous listener instead of adding to it.
        /// </summary>
        public Action<short> OnUserRegisteredCallback = ( t ) => { };
        public Action<short, Boolean, DateTime?> OnUserLoggedInCallback = ( t, isProfileCompleted, servDateTime ) => { };
        public Action<short> OnUserLoggedOutCallback = ( t ) => { };

        static LoginManager()
        {
            Instance = new LoginManager();
        }

        private LoginManager()
        {
            // Runs once, because the static constructor creates the only instance and the
            // constructor is private.
            LoginServerResponseHandler.OnLoginMessageReceived += OnLoginMessageReceived;
        }

        public void RegisterUser(String email, String password)
        {
            SendRequest( new RegisterRequest( email, password ) );
        }

        public void LoginUser(String email, String password)
        {
            SendRequest( new LoginRequest( email, password ) );
        }

        public void LogoutUser()
        {
            SendRequest( new LogoutRequest() );
        }

        #region Private Methods

        private void SendRequest(LoginServerRequest request)
        {
            request.Send( OnLoginMessageReceived );
        }

        void OnLoginMessageReceived( int subCode, short resultCode, ClientData data )
        {
            switch ( subCode )
            {
                case (int)LoginMessageCode.Register:
                    OnUserRegisteredCallback( resultCode );
                    break;

                case (int)LoginMessageCode.Login:
                    // The cast is unchecked: Login data of another type throws
                    // InvalidCastException, and null data fails on the next line when its
                    // properties are read.
                    var loginResult = (LoginResponseData)data;
                    OnUserLoggedInCallback( resultCode, loginResult.IsProfileCompleted, loginResult.ServerDateTime );
                    break;

                case (int)LoginMessageCode.Logout:
                    OnUserLoggedOutCallback( resultCode );
                    break;

                default:
                    // Unknown subcodes are only logged at debug level, and no callback fires.
                    GameNetworkClient.Instance.GetGlobalLogger().LogFormatDebug( "Invalid login command {0}.", subCode );
                    break;
            }
        }

        #endregion
    }
}
