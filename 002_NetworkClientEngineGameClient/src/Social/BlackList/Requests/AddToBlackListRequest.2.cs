using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;
using System;
namespace Network.ClientEngine.GameClient.Social.BlackList.Requests
{
	/// <summary>
	/// 12.3. AddToBlackListRequest: Добавить в "черный список".
	/// </summary>
	class AddToBlackListRequest : SocialServerRequest
    {
		/// <summary>
		///  Конструктор.
		/// </summary>
		/// <param name="userCharacterId">userCharacterId</param>
		public AddToBlackListRequest(UInt64 userCharacterId)
		{
			// Wraps the target character id in CharacterData and packs it into BinaryData, the one
			// parameter the server reads for this command.
			var data = new CharacterData(userCharacterId);
			Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
		}

		/// <summary>
        /// Game code
        /// </summary>
        public override int SubCode 
		{
            // This subcode separates adding from removing, since both send an identical
            // CharacterData payload.
            get{ return (int)SocialMessageCode.AddToBlackList; }
        }
    }
}
