/*
 * Handles the units-info reply from the builder server and counts the units-info-received return
 * code as success.
 */
namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Handlers
{
    using Network.Common;
    using Network.Data.CityBuilder;
    using Network.Data.Common;

    internal class GetUserUnitsInfoResponseHandler : MilitaryInfoResponseHandler
    {
        /// <summary>
        /// Matches the units-info case in MilitaryInfoManager.
        /// </summary>
        public GetUserUnitsInfoResponseHandler() : base((int)CityBuilderMessageCode.GetUnitsInfo, (short)ClientReturnCode.UnitsInfoReceived)
        { }

        /// <summary>
        /// Returns a new empty list of unit records on every read. This is the same list type
        /// MilitaryInfoManager casts the reply payload to.
        /// </summary>
        protected override ClientData DefaultData
        {
            get { return new ClientDataList<UserUnitsInfoData>(); }
        }
    }
}
