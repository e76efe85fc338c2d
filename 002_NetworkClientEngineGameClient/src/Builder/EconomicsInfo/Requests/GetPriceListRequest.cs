/*
 * Builder server request for the price list; it adds no parameters, so the GetPriceList subcode is
 * the only thing it sends that identifies it.
 */
using Network.ClientEngine.GameClient.Builder.Requests;
using Network.Data.CityBuilder;

namespace Network.ClientEngine.GameClient.Builder.EconomicsInfo.Requests
{
	class GetPriceListRequest : BuilderServerRequest
	{
		public GetPriceListRequest()
		{

		}

		public override int SubCode
		{
			get
			{
				return (int)BuilderMessageCode.GetPriceList;
			}
		}
	}
}
