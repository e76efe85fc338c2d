/*
 * Response handler for pending conflicts that passes its base the GetPendingConflicts subcode and
 * the ConflictsReceived return code. DefaultData builds a new empty ConflictData list on every
 * read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
	class GetConflictsResponseHandler : GameInfoResposeHandler
	{
		public GetConflictsResponseHandler() : base( (int)BuilderMessageCode.GetPendingConflicts, (byte)ClientReturnCode.ConflictsReceived )
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClientDataList<ConflictData>();
			}
		}
	}
}
