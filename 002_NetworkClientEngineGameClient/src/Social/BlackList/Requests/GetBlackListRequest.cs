/*
 * Asks the social server for one page of the black list, described by an offset and a count.
 */
namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
    using GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class GetBlackListRequest : SocialServerRequest
    {
        /// <summary>
        /// BlackListManager passes uint values here, and they widen to ulong. Neither value is
        /// checked, so a count of 0 is sent as 0.
        /// </summary>
        public GetBlackListRequest(ulong blackListOffset,  ulong blackListCount)
        {
            BlackListRequestData message = new BlackListRequestData { BlackListOffset = blackListOffset, BlackListCount = blackListCount };
            // Packed under the Data key like every other request payload.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }

        public override int SubCode
        {
            get
            {
                // The subcode is a raw number, so changes to the message enum do not affect it.
                return 0x403;
            }
        }
    }
}
