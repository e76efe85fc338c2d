/*
 * Response handler for renaming a clan, using the ClanRenamed return code. DefaultData returns a
 * new empty ClanData.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.Social;

namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
	class RenameClanResponseHandler : ClansResponseHandler
	{
		public RenameClanResponseHandler() : base((int)SocialMessageCode.RenameClan, (byte)ClientReturnCode.ClanRenamed)
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClanData();
			}
		}
	}
}
