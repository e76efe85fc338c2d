/*
 * Describes a kind of relief element: its size, whether it can be destroyed, and the materials,
 * energy and time that destruction takes. These values are serialized as named entries of fixed
 * types.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public class ReliefElementData : ClientData, ISerializable
  {
    public ReliefElementData() {}

    /// <summary>
    /// Protected, so derived types can chain to it; each key is read with the same type
    /// GetObjectData writes it as.
    /// </summary>
    protected ReliefElementData(SerializationInfo info, StreamingContext context)
    {
      Id = info.GetByte("id");
      Name = info.GetString("name");
      Width = info.GetByte("width");
      Height = info.GetByte("height");
      IsDestructible = info.GetBoolean("destructible");
      MaterialsToDestroy = info.GetUInt32("materials");
      EnergyToDestroy = info.GetUInt32("energy");
      TimeToDestroy = info.GetUInt64("time");
    }

    /// <summary>
    /// Adds eight entries; a new property needs both a key here and a matching read in the
    /// constructor, or its value is lost after a round trip.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("id", Id);
      info.AddValue("name", Name);
      info.AddValue("width", Width);
      info.AddValue("height", Height);
      info.AddValue("destructible", IsDestructible);
      info.AddValue("materials", MaterialsToDestroy);
      info.AddValue("energy", EnergyToDestroy);
      info.AddValue("time", TimeToDestroy);
    }

    public byte Id { get; set; }
    public string Name {get; set;}
    public byte Width { get; set; }
    public byte Height { get; set; }
    public bool IsDestructible { get; set; }
    public uint MaterialsToDestroy { get; set; }
    public uint EnergyToDestroy { get; set; }
    public ulong TimeToDestroy { get; set; }
  }
}
