/*
 * Base for builder-server response handlers. It fixes the message code to the builder server and
 * leaves the sub-code and success result code to subclasses.
 */
using Network.ClientEngine.GameClient.Handlers;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.Handlers
{
    internal abstract class BuilderServerResponseHandler : EngineResponseHandler
    {
        protected BuilderServerResponseHandler(int subCode, short succesResultCode) : base((byte)PlayerMessageCode.BuilderServer, subCode, succesResultCode)
        {}
    }
}
