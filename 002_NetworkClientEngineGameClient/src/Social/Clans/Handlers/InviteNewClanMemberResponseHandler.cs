using Network.Common;
using Network.Data.Common;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
    /// <summary>
    /// Handles member invite replies. Its default is a CharacterData with id 0.
    /// </summary>
    internal class InviteNewClanMemberResponseHandler : ClansResponseHandler
    {
        public InviteNewClanMemberResponseHandler() : base(SubCodes.Clans.InviteNewClanMember, (short)ClientReturnCode.ClanMemberInvited)
        {
        }

        protected override ClientData DefaultData
        {
            get { return new CharacterData(0); }
        }
    }
}
