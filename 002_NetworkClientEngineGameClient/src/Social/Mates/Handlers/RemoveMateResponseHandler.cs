/*
 * Handles the reply to removing a mate, treating the mate-removed return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RemoveMateResponseHandler : MatesResponseHandler
    {
        public RemoveMateResponseHandler() : base((int)SocialMessageCode.RemoveMate, (short)ClientReturnCode.MateRemoved)
        { }

        /// <summary>
        /// Returns a new CharacterData with id 0 each time it is read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
