/*
 * Builds a social-server request that asks to dissolve the clan with the given id, carrying that
 * id as packed binary data.
 */
using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;
using System;
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
	/// <summary>
	/// 13.16. DissolveClanRequest: Распустить клан.
	/// </summary>
	class DissolveClanRequest : SocialServerRequest
    {
		/// <summary>
		///  Конструктор.
		/// </summary>
		/// <param name="clanId">clanId</param>
		public DissolveClanRequest(UInt64 clanId)
		{
			// The id is wrapped in ClanIdData and serialized under the BinaryData parameter, the
			// same layout AcceptClanInvitationRequest uses.
			var data = new ClanIdData(clanId);
			Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
		}

		/// <summary>
        /// Game code
        /// </summary>
        public override int SubCode 
		{
            // Selects the social-server command, since the packed clan id alone does not say which
            // action is wanted.
            get{ return (int)SocialMessageCode.DissolveClan; }
        }
    }
}
