/*
 * Carries a unit type's id and name and serializes them as the id and name entries, which the
 * public serialization constructor reads back.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public class UnitTypeData : ClientData, ISerializable
  {
    public UnitTypeData() { }

    public UnitTypeData(SerializationInfo info, StreamingContext context)
    {
      // The casts expect the entries to have been written as a byte and a string.
      Id = (byte)info.GetValue("id", typeof(byte));
      Name = (string)info.GetValue("name", typeof(string));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("id", Id, typeof(byte));
      info.AddValue("name", Name, typeof(string));
    }
    public byte Id { get; set; }
    public string Name { get; set; }
  }
}
