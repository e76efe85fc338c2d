/*
 * Carries clan details between client and server through custom ISerializable serialization. The
 * protected constructor reads back exactly the short keys that GetObjectData writes, so a key
 * renamed on one side must be renamed on the other. The four optional leader and fraction values
 * go through ClientData's nullable helpers, while the other five are stored directly.
 * ClanInvitationData extends the record with an invitation message, writing and reading its own
 * key after the base ones.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Social
{
    [Serializable]
    public class ClanData:ClientData, ISerializable
    {
        public ClanData()
        {
            Dissolved = false;
        }
        /// <summary>
        /// GetUInt64, GetString and the other typed getters throw SerializationException when a key
        /// is absent, so a stream lacking any of these five keys fails here.
        /// </summary>
        protected ClanData(SerializationInfo info, StreamingContext context)
        {
            Id = info.GetUInt64("id");
            Name = info.GetString("name");
            AvatarNo = info.GetByte("ava");
            TotalMembers = info.GetUInt32("tm");
            Dissolved = info.GetBoolean("diss");

            LiderName = (string)GetNullableObjectData<string>(info, "lin");
            LiderAvatarNo = (byte?)GetNullableObjectData<byte?>(info, "lia");
            FractionId = (byte?)GetNullableObjectData<byte?>(info, "fid");
            LiderCharacterId = (ulong?)GetNullableObjectData<ulong?>(info, "lic");
        }
        public ulong Id { get; set; }
        public string Name { get; set; }
        public byte AvatarNo { get; set; }
        public string LiderName { get; set; }
        public Byte? LiderAvatarNo { get; set; }
        public Byte? FractionId { get; set; }
        public ulong? LiderCharacterId { get; set; }
        public UInt32 TotalMembers { get; set; }
        public bool Dissolved { get; set; }

        /// <summary>
        /// Virtual so subclasses can call it first and then add their own keys.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("id", Id);
            info.AddValue("name", Name);
            info.AddValue("ava", AvatarNo);
            info.AddValue("tm", TotalMembers);
            info.AddValue("diss", Dissolved);
            SetNullableObjectData<string>(info, LiderName, "lin");
            SetNullableObjectData<byte>(info, LiderAvatarNo, "lia");
            SetNullableObjectData<byte>(info, FractionId, "fid");
            SetNullableObjectData<ulong>(info, LiderCharacterId, "lic");
        }
    }

    [Serializable]
    public class ClanInvitationData:ClanData
    {
        public ClanInvitationData()
        {
            
        }

        private ClanInvitationData(SerializationInfo info, StreamingContext context):base(info, context)
        {
            Message = info.GetString("imsg");
        }

        public string Message { get; set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base keys are written first; "imsg" must stay distinct from them.
            base.GetObjectData(info, context);
            info.AddValue("imsg", Message);
        }
    }
}
