/*
 * Pairs a character id, handled by CharacterData's constructors and GetObjectData, with a
 * proposition message stored under "msg". Both directions call the base first, so the id and
 * message travel together.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Social
{
    [Serializable]
    public class FriendshipPropositionData:CharacterData
    {
        public FriendshipPropositionData(UInt64 characterId, string propositionMessage):base(characterId)
        {
            Message = propositionMessage;
        }
        /// <summary>
        /// Reached by the formatter, which looks up this signature even when it is private.
        /// </summary>
        private FriendshipPropositionData(SerializationInfo info, StreamingContext context):base(info, context)
        {
            Message = info.GetString("msg");
        }

        public string Message { get; private set; }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("msg",Message);
        }
    }
}
