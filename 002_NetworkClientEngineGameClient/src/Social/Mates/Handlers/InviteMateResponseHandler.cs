/*
 * Handles the InviteMate reply, with MateInvited as its success code.
 */
using Network.Common;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Mates.Handlers
{
    /// <summary>
    /// Handles invite replies.
    /// </summary>
    internal class InviteMateResponseHandler : MatesResponseHandler
    {
        public InviteMateResponseHandler() : base(SubCodes.Mates.InviteMate, (short)ClientReturnCode.MateInvited)
        {
        }

        /// <summary>
        /// The default payload is a new CharacterData with id 0, the same default as the clan
        /// member invite handler.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
