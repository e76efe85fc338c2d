/*
 * Handles the reply to removing a clan member, counting the member-removed return code as success.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RemoveClanMemberResponseHandler : ClansResponseHandler
    {
        public RemoveClanMemberResponseHandler() : base((int)SocialMessageCode.RemoveClanMember, (short)ClientReturnCode.MemberRemoved)
        { }

        /// <summary>
        /// Returns a new CharacterData with id 0 on every read.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }

    }

}
