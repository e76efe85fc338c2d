/*
 * Holds one conflict in a world region, with its time span, its battle total and a superiority
 * value for each fraction, and converts it to and from named SerializationInfo entries. The
 * fraction values live in a private dictionary keyed by fraction id and are reached only through
 * the get and set methods. GetObjectData flattens that dictionary into a count plus indexed key
 * and value entries, and the private constructor reads them back in the same scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public sealed class ConflictData : ClientData, ISerializable
  {
    private readonly Dictionary<byte, decimal> mFractionResults;

    public ConflictData() 
    {
      mFractionResults = new Dictionary<byte, decimal>();
    }

    public ulong ConflictId { get; set; }
    public uint RegionId { get; set; }
    public DateTime StartAt { get; set; }
    public DateTime FinishAt { get; set; }
    public decimal TotalBattles { get; set; }

    public decimal GetFractionSuperiority(byte fractionId)
    {
      // Throws KeyNotFoundException for a fraction id that was never set.
      return mFractionResults[fractionId];
    }

    public void SetFractionSuperiority(byte fractionId, decimal result)
    {
      // Setting an id that is already present overwrites its value, so each fraction keeps one
      // entry.
      if (mFractionResults.ContainsKey(fractionId))
        mFractionResults[fractionId] = result;
      else
        mFractionResults.Add(fractionId, result);
    }

    public byte[] GetPaticipatedFractions()
    {
      return mFractionResults.Keys.ToArray();
    }

    #region implementation

    #region DeSerialization

    private ConflictData(SerializationInfo info, StreamingContext context) 
    {
      this.ConflictId = info.GetUInt64("id");
      this.RegionId = info.GetUInt32("r");
      // Times are sent as tick counts, and the DateTime Kind is not sent, so both times come back
      // as Unspecified.
      this.StartAt = new DateTime(info.GetInt64("s"));
      this.FinishAt = new DateTime(info.GetInt64("f"));
      this.TotalBattles = info.GetDecimal("tb");

      this.mFractionResults = new Dictionary<byte, decimal>();

      int count = info.GetInt32("c");

      for (int i = 0; i < count; i++)
      {
        byte k = info.GetByte("i" + i);
        decimal v = info.GetDecimal("v" + i);
        this.SetFractionSuperiority(k, v);
      }
    }

    #endregion

    #region Serialization

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("id", this.ConflictId);
      info.AddValue("r", this.RegionId);
      info.AddValue("s", this.StartAt.Ticks);
      info.AddValue("f", this.FinishAt.Ticks);
      info.AddValue("tb", this.TotalBattles);

      // Fractions are written as i0/v0, i1/v1 and so on; with two fractions the keys are c=2, i0,
      // v0, i1, v1, and the constructor loops c times to read them.
      info.AddValue("c", this.mFractionResults.Count);

      int index = 0;

      foreach (var pair in this.mFractionResults)
      {
        info.AddValue("i" + index, pair.Key);
        info.AddValue("v" + index, pair.Value);
        index++;
      }
    }

    #endregion

    #endregion
  }
}
