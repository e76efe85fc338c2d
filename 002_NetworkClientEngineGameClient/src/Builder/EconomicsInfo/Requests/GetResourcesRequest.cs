namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Requests
{
    using Network.ClientEngine.GameClient.Builder.Requests;

    /// <summary>
    /// Takes no payload; 0x3ef is 1007 on the builder server.
    /// </summary>
    internal class GetResourcesRequest : BuilderServerRequest
    {
        public override int SubCode
        {
            get
            {
                return 0x3ef;
            }
        }
    }
}
