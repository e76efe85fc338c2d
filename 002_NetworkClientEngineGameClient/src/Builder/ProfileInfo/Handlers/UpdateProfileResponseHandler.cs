/*
 * Handles the profile-update reply, treating the profile-updated return code as success and
 * reporting through the profile delegate.
 */
namespace Network.ClientEngine.GameClient.Builder.ProfileInfo.Handlers
{
    using Network.Common;
    using Network.Data.CityBuilder;

    internal class UpdateProfileResponseHandler : ProfileInfoResponseHandler
    {
        public UpdateProfileResponseHandler() : base((int)CityBuilderMessageCode.UpdateProfile, (short)ClientReturnCode.ProfileUpdated)
        { }
    }
}
