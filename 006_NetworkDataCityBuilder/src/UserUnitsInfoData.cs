/*
 * Pairs a unit type id with a unit count and serializes them as the t and q entries.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public class UserUnitsInfoData : ClientData, ISerializable
  {
    public UserUnitsInfoData() {}

    /// <summary>
    /// Protected, so subclasses can chain to it; it reads t as a byte and q as a uint, matching
    /// what GetObjectData writes.
    /// </summary>
    protected UserUnitsInfoData(SerializationInfo info, StreamingContext context) 
    {
      UnitType = info.GetByte("t");

      Quantity = info.GetUInt32("q");
    }

    public byte UnitType { get; set; }
    public uint Quantity { get; set; }

    #region ISerializable implementation

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("t", UnitType);

      info.AddValue("q", Quantity);
    }

    #endregion
  }
}
