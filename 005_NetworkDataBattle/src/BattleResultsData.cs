/*
 * Holds a single winner flag and round-trips it through custom serialization under the key "iw".
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public sealed class BattleResultsData : ClientData, ISerializable
	{
		private bool _isWinner;

		public BattleResultsData()
		{
		}

		#region serialization

		/// <summary>
		/// Although private, the serializer still reaches it through reflection when deserializing.
		/// </summary>
		private BattleResultsData(SerializationInfo info, StreamingContext context)
		{
			IsWinner = info.GetBoolean("iw");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("iw", IsWinner);
		}

		#endregion

		public bool IsWinner
		{
			get { return _isWinner; }
			set { _isWinner = value; }
		}
	}
}
