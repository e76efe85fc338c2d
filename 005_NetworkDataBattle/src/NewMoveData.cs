/*
 * Announces a new move: its number, two update counters and the list of battle commands for it.
 * Serialization stores the command count under "c" and each command under "c0", "c1" and so on.
 * The serialization constructor reads them back in that index order, so command order survives a
 * round trip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Battle
{
	[Serializable]
	public class NewMoveData : ClientData, ISerializable
	{
		private long _moveNumber;
		private int _totalMoveUpdates;
		private int _totalLatencyUpdates;
		private List<BattleCommandData> _commands;

		public NewMoveData()
		{
			Commands = new List<BattleCommandData>(); 
		}

		public long MoveNumber
		{
			get { return _moveNumber; }
			set { _moveNumber = value; }
		}

		public int TotalMoveUpdates
		{
			get { return _totalMoveUpdates; }
			set { _totalMoveUpdates = value; }
		}

		public int TotalLatencyUpdates
		{
			get { return _totalLatencyUpdates; }
			set { _totalLatencyUpdates = value; }
		}

		public List<BattleCommandData> Commands
		{
			get { return _commands; }
			private set { _commands = value; }
		}

		#region serialization

		private NewMoveData(SerializationInfo info, StreamingContext context)
		{
			MoveNumber = info.GetInt64("m");
			TotalMoveUpdates = info.GetInt32("tmu");
			TotalLatencyUpdates = info.GetInt32("tlu");
			// The list is rebuilt here because the parameterless constructor does not run during
			// deserialization.
			Commands = new List<BattleCommandData>();
			int total = info.GetInt32("c");
			for (int i = 0; i < total; i++)
			{
				Commands.Add((BattleCommandData)info.GetValue("c" + i, typeof(BattleCommandData)));
			}
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("m", MoveNumber);
			info.AddValue("tmu", TotalMoveUpdates);
			info.AddValue("tlu", TotalLatencyUpdates);
			// The count key "c" never clashes with the entry keys, because those always carry an
			// index suffix.
			info.AddValue("c", Commands.Count);
			for (int i = 0; i < Commands.Count; i++)
			{
				info.AddValue("c" + i, Commands[i], typeof(BattleCommandData));
			}
		}

		#endregion
	}
}
