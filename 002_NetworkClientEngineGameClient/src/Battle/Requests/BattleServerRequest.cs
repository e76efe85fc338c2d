/*
 * Base for requests to the battle server. Code is fixed here, so a subclass supplies only its
 * sub-code and any parameters.
 */
using Network.ClientEngine.GameClient.Requests;
using Network.Data.Battle;

namespace Network.ClientEngine.GameClient.Battle.Requests
{
    internal abstract class BattleServerRequest : ClientRequest
    {
        public override byte Code
        {
            get { return (byte)PlayerMessageCode.BattleServer; }
        }

        protected BattleServerRequest()
        {}
    }
}
