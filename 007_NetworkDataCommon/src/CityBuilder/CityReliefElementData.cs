using System;
using System.Runtime.Serialization;

namespace Network.Data.Common.CityBuilder
{
    /// <summary>
    /// Defines relief element's type.
    /// </summary>
    /// <remarks>
    /// If you need to add new relief element, you have to add it's type in the end of the enum definition.
    /// </remarks>
    public enum CityReliefElementType : byte
    {
        /// <summary>
        /// Shell hole (230x190)
        /// </summary>
        ShellHole = 1,
        /// <summary>
        /// Lava puddle (230x190)
        /// </summary>
        LavaPuddle = 2,
        /// <summary>
        /// Ground pile (110x120)
        /// </summary>
        GroundPile = 3,
        /// <summary>
        /// Ravine (650x130)
        /// </summary>
        Ravine = 4, // Овраг
        /// <summary>
        /// Crack (160x40)
        /// </summary>
        Crack = 5,
        /// <summary>
        /// Deep pit (70x50)
        /// </summary>
        DeepPit = 6,
        /// <summary>
        /// Some hole (230x190)
        /// </summary>
        Hole = 7,
        /// <summary>
        /// Swamp (710x310)
        /// </summary>
        Swamp = 8,
        /// <summary>
        /// Rubbish pile (150x140)
        /// </summary>
        RubbishPile = 9,
        /// <summary>
        /// Plane (390x180)
        /// </summary>
        Plane = 10
    }

    /// <summary>
    /// Represents city relief's element data.
    /// </summary>
    [Serializable]
    public class CityReliefElementData : ClientData, ISerializable
    {
        #region Properties

        /// <summary>
        /// The type of relief element
        /// </summary>
        public byte Type { get; set; }
        /// <summary>
        /// The relief element's X coordinate
        /// </summary>
        public int PositionX { get; set; }
        /// <summary>
        /// The relief element's Y coordinate
        /// </summary>
        public int PositionY { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CityReliefElementData"/> class.
        /// </summary>
        public CityReliefElementData()
        {

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CityReliefElementData"/> class.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected CityReliefElementData(SerializationInfo info, StreamingContext context)
        {
            // The keys "type", "x" and "y" must match those written in GetObjectData. A missing
            // key makes this constructor throw a SerializationException. Type is read as a raw
            // byte, so a value outside CityReliefElementType is accepted here without any check.
            Type = info.GetByte(
                "type");
            PositionX = info.GetInt32(
                "x");
            PositionY = info.GetInt32(
                "y");
        }

        #endregion

        #region ISerializable
        /// <summary>
        /// Method that fills up the serialization info.
        ///
        /// Do not change this method - it might broke the object's serialization!
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Every key written here is read back by the serialization constructor. Renaming one
            // side alone breaks reading data written with the old name, and a new key added here
            // must also be read there.
            info.AddValue(
                "type",
                Type);
            info.AddValue(
                "x",
                PositionX);
            info.AddValue(
                "y",
                PositionY);
        }

        #endregion
    }
}
