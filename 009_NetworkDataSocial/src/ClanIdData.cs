/*
 * Identifies a single clan for messages that need only its id, serialized under "cid".
 * ClanInvitationRejectData adds a rejection message under "msg". It chains to the base in both its
 * constructor and GetObjectData, so the id travels with the message. Both values have private
 * setters, so they are fixed once constructed or deserialized.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Social
{
    [Serializable]
    public class ClanIdData:ClientData, ISerializable
    {
        public ClanIdData(UInt64 clanId)
        {
            Id = clanId;
        }
        protected ClanIdData(SerializationInfo info, StreamingContext context)
        {
            Id = info.GetUInt64("cid");
        }
        public UInt64 Id { get; private set; }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", Id);
        }
    }

    [Serializable]
    public class ClanInvitationRejectData:ClanIdData
    {
        public ClanInvitationRejectData(ulong clanId, string message):
            base(clanId)
        {
            Message = message;
        }

        protected ClanInvitationRejectData(SerializationInfo info, StreamingContext context)
            :base(info, context)
        {
            Message = info.GetString("msg");
        }
        public string Message { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writing the base first keeps "cid" in the stream for the base serialization
            // constructor.
            base.GetObjectData(info, context);
            info.AddValue("msg", Message);
        }
    }
}
