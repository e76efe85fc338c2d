/*
 * Describes one battle participant by a byte id, an int color and a map from unit id to unit
 * count. Serialization flattens the map into a count plus indexed key and value pairs, and the
 * serialization constructor rebuilds it in that index order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public class BattleParticipantData : ClientData, ISerializable
	{
		private byte _id;
		private int _color;
		private Dictionary<byte, uint> _unitsInfo;

		public BattleParticipantData(byte id, int color)
		{
			Id = id;
			Color = color;
			UnitsInfo = new Dictionary<byte, uint>();
		}

		#region serialization

		public BattleParticipantData(SerializationInfo info, StreamingContext context)
		{
			Id = info.GetByte("id");
			Color = info.GetInt32("c");
			UnitsInfo = new Dictionary<byte, uint>();
			// The pair count is read first. For UnitsInfo {3:10, 7:2}, the data holds tut=2,
			// tid0=3, tc0=10, tid1=7 and tc1=2.
			int total = info.GetInt32("tut");
			for (int i = 0; i < total; i++)
			{
				byte unitId = info.GetByte(string.Format("tid{0}", i));
				uint count = info.GetUInt32(string.Format("tc{0}", i));
				UnitsInfo.Add(unitId, count);
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("id", Id);
			info.AddValue("c", Color);
			info.AddValue("tut", UnitsInfo.Count);
			// The index follows dictionary enumeration order, so the order itself carries no
			// meaning.
			int i = 0;
			foreach (var unitInfo in UnitsInfo) {
				info.AddValue(string.Format("tid{0}", i), unitInfo.Key);
				info.AddValue(string.Format("tc{0}", i), unitInfo.Value);
				i++;
			}
		}

		#endregion

		public byte Id
		{
			get { return _id; }
			private set { _id = value; }
		}

		public int Color
		{
			get { return _color; }
			private set { _color = value; }
		}

		public Dictionary<byte, uint> UnitsInfo
		{
			get { return _unitsInfo; }
			private set { _unitsInfo = value; }
		}
	}
}
