/*
 * Requests the player's resources from the builder server under the GetResources subcode. Sending
 * is left to the base request class.
 */
namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Requests
{
    using Network.ClientEngine.GameClient.Builder.Requests;
    using Network.Data.CityBuilder;

    /// <summary>
    /// Takes no payload.
    /// </summary>
    internal class GetResourcesRequest : BuilderServerRequest
    {
        public override int SubCode
        {
            get
            {
                return (int)CityBuilderMessageCode.GetResources;
            }
        }
    }
}
