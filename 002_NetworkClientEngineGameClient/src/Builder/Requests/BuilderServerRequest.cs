/*
 * Base for builder-server requests. It fixes Code, so each subclass supplies its sub-code and any
 * parameters.
 */
using Network.ClientEngine.GameClient.Requests;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.Requests
{
    internal abstract class BuilderServerRequest : ClientRequest
    {
        public override byte Code
        {
            get { return (byte)PlayerMessageCode.BuilderServer; }
        }
    }
}
