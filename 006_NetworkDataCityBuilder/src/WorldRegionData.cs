/*
 * Describes a world region with its id, its name and an optional owning fraction, and serializes a
 * missing owner as the byte 0.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public sealed class WorldRegionData : ClientData, ISerializable
  {
    /// <summary>
    /// Fraction id 0 cannot name a real owner: an owner of 0 set on the object comes back as null
    /// after a round trip.
    /// </summary>
    private const byte kNeutralOwner = 0;

    public WorldRegionData() {}

    public uint Id { get; set; }
    public string Name { get; set; }
    public byte? OwnedFractionId { get; set; }

    #region implementation

    #region Deserialization

    private WorldRegionData(SerializationInfo info, StreamingContext context)
    {
      this.Id = info.GetUInt32("id");
      this.Name = info.GetString("n");

      //  trade-off between serialization of the null object or zero value, that means
      //  the same, but takes no value.
      this.OwnedFractionId = info.GetByte("f");

      // Example: an owner of 3 is written as 3 and read back as 3, while a null owner is written
      // as 0 and read back as null.
      if (this.OwnedFractionId.Value == kNeutralOwner)
        this.OwnedFractionId = null;
    }

    #endregion

    #region Serialization

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("id", this.Id);
      info.AddValue("n", this.Name);

      if (this.OwnedFractionId != null)
        info.AddValue("f", this.OwnedFractionId, typeof(byte));
      else
        info.AddValue("f", kNeutralOwner);
    }

    #endregion

    #endregion
  }
}
