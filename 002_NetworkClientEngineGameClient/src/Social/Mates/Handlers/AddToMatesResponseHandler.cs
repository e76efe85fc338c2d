/*
 * Handles the add-to-mates response. When the response has no data parameter, the callback
 * receives a CharacterData built with 0.
 */
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    internal class AddToMatesResponseHandler : MatesResponseHandler
    {
        public AddToMatesResponseHandler()
            : base((int)SocialServerMessageCode.AddToMatesRequest, (short)ResultCode.AddToMatesRequstSucceed)
        {}

        protected override ClientData DefaultData
        {
            get
            {
                return new CharacterData(0);
            }
        }
    }
}
