using Network.Data.Social;
using Network.Data.Common;
using Network.ClientEngine.GameClient.Social.Requests;
namespace Network.ClientEngine.GameClient.Social.Clans.Requests
{
	/// <summary>
	/// 13.2. CreateClanRequest: Создать клан.
	/// </summary>
	class CreateClanRequest : SocialServerRequest
    {
		/// <summary>
		///  Конструктор.
		/// </summary>
		/// <param name="name">Имя клана.</param>
		/// <param name="avatarNo">Номер аватара.</param>
		public CreateClanRequest(string name, byte avatarNo)
		{
			// Only the name and the avatar number are set; every other ClanData field keeps its
			// default value when it is packed.
			var data = new ClanData() { Name = name, AvatarNo = avatarNo };
			Parameters.Add(GameMessageParameterCode.BinaryData, NetworkDataPacker.ToByteArray(data));
		}

		/// <summary>
        /// Game code
        /// </summary>
        public override int SubCode 
		{
            get{ return (int)SocialMessageCode.CreateClan; }
        }
    }
}
