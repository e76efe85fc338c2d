/*
 * Response handler for removing a user from the black list, using the BlackUserRemoved return
 * code. DefaultData returns a new CharacterData with id zero on every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.BlackList.Handlers
{
	class RemoveFromBlackListResponseHandler : BlackListResponseHandler
    {
        public RemoveFromBlackListResponseHandler() : base((int)SocialMessageCode.RemoveFromBlackList, (byte)ClientReturnCode.BlackUserRemoved)
        {
             
        }

        protected override ClientData DefaultData
        {
            get
            {
                return new CharacterData(0);
            }
        }
    }
}
