/*
 * Carries a fraction's id, name and description, and writes them as the id, name and desc
 * serialization entries, which the public serialization constructor reads back under the same keys
 * and types.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public class FractionData : ClientData, ISerializable
  {
    public FractionData() { }

    public FractionData(SerializationInfo info, StreamingContext context)
    {
      // These key names must match the ones GetObjectData writes, or GetValue throws.
      Id = (byte)info.GetValue("id", typeof(byte));
      Name = (string)info.GetValue("name", typeof(string));
      Description = (string)info.GetValue("desc", typeof(string));
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("id", Id, typeof(byte));
      info.AddValue("name", Name, typeof(string));
      info.AddValue("desc", Description, typeof(string));
    }

    public byte Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
  }
}
