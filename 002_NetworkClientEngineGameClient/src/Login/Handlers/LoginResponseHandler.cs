namespace Network.ClientEngine.GameClient.Login.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Login;

    internal class LoginResponseHandler : LoginServerResponseHandler
    {
        public LoginResponseHandler() : base((int)LoginMessageCode.Login, (short)ClientReturnCode.UserLoggedIn)
        { }

        protected override ClientData ExtractParameters(IMessage message)
        {
            // Session fields are stored only when the UserId key is present; the SessionId key is
            // then assumed present too, or the indexer throws.
            if (message.Parameters.ContainsKey((byte)ClientParameterCode.UserId))
            {
                Player.Instance.UserId = (string)message.Parameters[(byte)ClientParameterCode.UserId];
                Player.Instance.SessionId = (string)message.Parameters[(byte)ClientParameterCode.SessionId];
            }
            // Player state is set before the base extraction, so callbacks see the new session.
            return base.ExtractParameters(message);
        }

        protected override ClientData DefaultData
        {
            // Empty login data stands in when the reply carries none.
            get { return new LoginResponseData(); }
        }
    }
}
