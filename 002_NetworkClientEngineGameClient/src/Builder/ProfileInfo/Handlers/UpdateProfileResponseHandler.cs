namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Handlers
{
    using Network.Data.CityBuilder;

    internal class UpdateProfileResponseHandler : ProfileInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 1003; result code 9 counts as success.
        /// </summary>
        public UpdateProfileResponseHandler() : base(0x3eb, 9)
        { }
    }
}
