namespace Network.ClientEngine.GameClient.Builder.MilitaryInfo.Handlers
{
    using Network.Data.CityBuilder;
    using Network.Data.Common;

    internal class GetUserUnitsInfoResponseHandler : MilitaryInfoResponseHandler
    {
        /// <summary>
        /// Matches subcode 1001, the units-info case in MilitaryInfoManager.
        /// </summary>
        public GetUserUnitsInfoResponseHandler() : base(0x3e9, 6)
        { }

        protected override ClientData DefaultData
        {
            // Gives an empty unit list when the reply has none.
            get { return new ClientDataList<UserUnitsInfoData>(); }
        }
    }
}
