namespace Network.ClientEngine.GameClient.Login.Handlers
{
    using Network.Data.Login;

    internal class LogoutResponseHandler : LoginServerResponseHandler
    {
        /// <summary>
        /// Matches subcode 1002; result code 3 counts as success.
        /// </summary>
        public LogoutResponseHandler() : base(0x3ea, 3)
        { }
    }
}
