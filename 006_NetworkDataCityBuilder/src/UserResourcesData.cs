/*
 * Holds a user's four resource amounts as unsigned 64-bit counts and serializes them under the
 * short keys mat, en, sp and mon.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public class UserResourcesData : ClientData, ISerializable
  {
    public UserResourcesData() {}

    /// <summary>
    /// The formatter calls this private constructor through reflection; its keys must match the
    /// ones GetObjectData below writes.
    /// </summary>
    private UserResourcesData(SerializationInfo info, StreamingContext context)
    {
      Materials = info.GetUInt64("mat");
      Energy = info.GetUInt64("en");
      SciencePoints = info.GetUInt64("sp");
      Money = info.GetUInt64("mon");
    }

    public ulong Materials { get; set; }
    public ulong Energy { get; set; }
    public ulong SciencePoints { get; set; }
    public ulong Money { get; set; }

    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("mat", Materials);
      info.AddValue("en", Energy);
      info.AddValue("sp", SciencePoints);
      info.AddValue("mon", Money);
    }

    #endregion
  }
}
