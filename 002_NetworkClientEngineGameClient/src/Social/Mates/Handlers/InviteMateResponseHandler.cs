using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    /// <summary>
    /// Handles invite replies. The success result code passed to the base is 37.
    /// </summary>
    internal class InviteMateResponseHandler : MatesResponseHandler
    {
        public InviteMateResponseHandler() : base(SubCodes.Mates.InviteMate, 37)
        {
        }

        /// <summary>
        /// The default carries character id 0 and is created anew on each read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
