/*
 * Reports the end of a move: its number, a checksum string, how many units were killed, a
 * has-units flag and a latency update count. All five fields round-trip through short
 * serialization keys.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public class FinishedMoveData : ClientData, ISerializable
	{
		private long _moveNumber;
		private string _checkSum;
		private uint _killedUnitsQuantity;
		private bool _hasUnits;
		private int _latencyUpdates;

		public FinishedMoveData()
		{
			// A fresh instance starts with zero kills and HasUnits set to true, while the checksum
			// stays null until it is set.
			KilledUnitsQuantity = 0;
			HasUnits = true;
		}

		public long MoveNumber
		{
			get { return _moveNumber; }
			set { _moveNumber = value; }
		}

		public string CheckSum
		{
			get { return _checkSum; }
			set { _checkSum = value; }
		}

		public uint KilledUnitsQuantity
		{
			get { return _killedUnitsQuantity; }
			set { _killedUnitsQuantity = value; }
		}

		public bool HasUnits
		{
			get { return _hasUnits; }
			set { _hasUnits = value; }
		}

		public int LatencyUpdates
		{
			get { return _latencyUpdates; }
			set { _latencyUpdates = value; }
		}

		#region serialization

		private FinishedMoveData(SerializationInfo info, StreamingContext context)
		{
			// Values are looked up by name, so the read order here need not match the write order
			// in GetObjectData.
			MoveNumber = info.GetInt64("m");
			CheckSum = info.GetString("c");
			KilledUnitsQuantity = info.GetUInt32("kuq");
			HasUnits = info.GetBoolean("hsu");
			LatencyUpdates = info.GetInt32("lu");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m", MoveNumber);
			info.AddValue("c", CheckSum);
			info.AddValue("kuq", KilledUnitsQuantity);
			info.AddValue("hsu", HasUnits);
			info.AddValue("lu", LatencyUpdates);
		}

		#endregion
	}
}
