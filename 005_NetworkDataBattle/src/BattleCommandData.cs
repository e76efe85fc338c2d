/*
 * Carries one battle command as an opaque byte payload, tagged with the number of the move it was
 * created in. Both values are written under short keys, and the serialization constructor reads
 * them back under the same keys.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public sealed class BattleCommandData : ClientData, ISerializable
	{
		private long _createdMoveNumber;

		private byte[] _data;

		public BattleCommandData(long createdMoveNumber)
		{
			CreatedMoveNumber = createdMoveNumber;
		}

		public long CreatedMoveNumber
		{
			get { return _createdMoveNumber; }
			private set { _createdMoveNumber = value; }
		}

		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}

		#region serialization

		public BattleCommandData(SerializationInfo info, StreamingContext context)
		{
			// Keys must match those written in GetObjectData; renaming either side breaks round
			// trips.
			CreatedMoveNumber = info.GetInt64("cmn");
			Data = (byte[])info.GetValue("data", typeof(byte[]));
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("cmn", CreatedMoveNumber);
			info.AddValue("data", Data);
		}

		#endregion
	}
}
