/*
 * Response handler for relief elements that passes its base the GetReliefElements subcode and the
 * ReliefElementsReceived return code. DefaultData builds a new empty ReliefElementData list on
 * every read.
 */
using Network.Common;
using Network.Data.Common;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.GameInfo.Handlers
{
	class GetReliefElementsResponseHandler : GameInfoResposeHandler
	{
		public GetReliefElementsResponseHandler() : base( (int)BuilderMessageCode.GetReliefElements, (byte)ClientReturnCode.ReliefElementsReceived )
		{

		}

		protected override ClientData DefaultData
		{
			get
			{
				return new ClientDataList<ReliefElementData>( );
			}
		}
	}
}
