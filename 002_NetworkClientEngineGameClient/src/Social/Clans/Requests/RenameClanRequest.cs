/*
 * Asks the social server to rename a clan, sending the clan id and the old and new names together
 * in one RenameClanData.
 */
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
    using Network.ClientEngine.GameClient.Social.Requests;
    using Network.Common;
    using Network.Data.Common;
    using Network.Data.Social;

    internal class RenameClanRequest : SocialServerRequest
    {
        /// <summary>
        /// Both names are copied in as given. Nothing here compares them or rejects null or empty
        /// strings.
        /// </summary>
        public RenameClanRequest(ulong clanId, string oldName, string newName)
        {
            RenameClanData message = new RenameClanData
            {
                ClanId = clanId,
                OldName = oldName,
                NewName = newName
            };
            // Packed under the Data key like every other request payload.
            this.Parameters.Add((byte)ClientParameterCode.Data, NetworkDataPacker.ToByteArray(message));
        }
        public override int SubCode
        {
            get
            {
                return (int)SocialMessageCode.RenameClan;
            }
        }
    }
}
