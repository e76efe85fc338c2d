/*
 * Carries the two clan prices through ISerializable: GetObjectData writes each as a uint under a
 * short key, and the private constructor reads the same keys back when the object is rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace Network.Data.Common.Economics
{
    /// <summary>
    /// Price list
    /// </summary>
    [Serializable]
    public class PriceListData : ClientData, ISerializable
    {
        #region Properties
        #region Clans
        /// <summary>
        /// Clan creation price
        /// </summary>
        public uint ClanCreationPrice { get; set; }
        /// <summary>
        /// Clan renaming price
        /// </summary>
        public uint ClanRenamePrice { get; set; }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public PriceListData() { }
        /// <summary>
        /// The formatter finds this constructor by its signature, so it works even though it is
        /// private.
        /// </summary>
        private PriceListData(SerializationInfo info, StreamingContext context)
        {
            // A missing "ccp" or "crp" key makes GetUInt32 throw a SerializationException.
            ClanCreationPrice = info.GetUInt32("ccp");
            ClanRenamePrice = info.GetUInt32("crp");
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// Implements ISerializable
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones the constructor reads.
            info.AddValue("ccp", ClanCreationPrice);
            info.AddValue("crp", ClanRenamePrice);
        }
        #endregion
    }
}
