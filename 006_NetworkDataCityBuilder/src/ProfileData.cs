/*
 * Holds a user profile's nickname, news setting, and optional avatar and fraction, and serializes
 * the two optional values behind presence flags.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.CityBuilder
{
  [Serializable]
  public sealed class ProfileData : ClientData, ISerializable
  {
    public ProfileData() {}

    public ProfileData(SerializationInfo info, StreamingContext context)
    {
      NickName = info.GetString("nickname");
      ReceiveNews = info.GetBoolean("news");

      // A has_ flag comes before each optional byte, and the byte is read only when the flag is
      // true, so a null avatar or fraction comes back as null.
      bool hasAvatar = info.GetBoolean("has_avatar");

      AvatarNo = hasAvatar ? info.GetByte("avatar") : (byte?)null;

      bool hasFraction = info.GetBoolean("has_fraction");

      FractionId = hasFraction ? info.GetByte("fraction") : (byte?)null;
    }

    #region ISerializable implementation

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("nickname", this.NickName, typeof(string));
      info.AddValue("news", this.ReceiveNews, typeof(bool));

      // With no avatar, only the false flag is written and the avatar key is left out; the
      // constructor depends on this and never asks for that key.
      if (AvatarNo == null)
      {
        info.AddValue("has_avatar", false);
      }
      else
      {
        info.AddValue("has_avatar", true);
        info.AddValue("avatar", AvatarNo.Value);
      }

      if (FractionId == null)
      {
        info.AddValue("has_fraction", false);
      }
      else
      {
        info.AddValue("has_fraction", true);
        info.AddValue("fraction", FractionId.Value);
      }
    }

    #endregion

    public string NickName {get; set;}
    public bool ReceiveNews {get; set;}
    public byte? AvatarNo {get; set;}
    public byte? FractionId { get; set; }
  }
}
