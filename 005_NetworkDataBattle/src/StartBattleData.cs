/*
 * Bundles the player's own participant data with a list of enemy participants for the start of a
 * battle. Each is serialized as one nested object under its own key.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public class StartBattleData : ClientData, ISerializable
	{
		private BattleParticipantData _userPlayer;
		private ClientDataList<BattleParticipantData> _enemies;

		public StartBattleData()
		{
			// Only the enemy list is created up front; UserPlayer stays null until it is assigned.
			Enemies = new ClientDataList<BattleParticipantData>();
		}

		#region serialization

		public StartBattleData(SerializationInfo info, StreamingContext context)
		{
			UserPlayer = (BattleParticipantData) info.GetValue("up", typeof (BattleParticipantData));
			// The whole enemy list is read back as a single object, so the list type handles its
			// elements.
			Enemies = (ClientDataList<BattleParticipantData>)info.GetValue("en", typeof(ClientDataList<BattleParticipantData>));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("up", UserPlayer);
			info.AddValue("en", Enemies);
		}

		#endregion
		
		public BattleParticipantData UserPlayer
		{
			get { return _userPlayer; }
			set { _userPlayer = value; }
		}

		public ClientDataList<BattleParticipantData> Enemies
		{
			get { return _enemies; }
			set { _enemies = value; }
		}
	}
}
