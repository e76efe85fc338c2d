using System;
using System.Runtime.Serialization;

namespace Network.Data.Common
{
    /// <summary>
    /// This is the base of the serializable data classes. Its helpers pair each optional object
    /// with a "has_" + name flag so that a null value survives the round trip.
    /// </summary>
    public abstract class ClientData
    {
        #region Methods

        /// <summary>
        /// Helper method for getting deserialized nullable classes
        /// </summary>
        /// <typeparam name="T">Type of object to get. It should be serializable.</typeparam>
        /// <param name="info">SerializationInfo object</param>
        /// <param name="name">The name of the nullable object</param>
        /// <returns>Returns instance of type T if object is provided. Otherwise - returns <c>null</c>.</returns>
        protected static object GetNullableObjectData<T>(SerializationInfo info, string name)
        {
            // The flag is always written by SetNullableObjectData, so data not written through
            // that helper has no flag, and GetBoolean throws.
            bool hasObject = info.GetBoolean("has_" + name);
            if (hasObject)
            {
                return info.GetValue(name, typeof (T));
            }
            return null;
        }
        /// <summary>
        /// Helper method for serializing nullable classes
        /// </summary>
        /// <typeparam name="T">Type of object to get. It should be serializable.</typeparam>
        /// <param name="info">SerializationInfo object</param>
        /// <param name="nullable">Nullable object</param>
        /// <param name="name">The name of the nullable object.</param>
        protected static void SetNullableObjectData<T>(SerializationInfo info, object nullable, string name)
        {
            // The value key is written only for a non-null object. For example, name "clan" writes
            // "has_clan" = true and "clan", or only "has_clan" = false.
            if(nullable != null)
            {
                info.AddValue("has_" + name, true);
                info.AddValue(name, nullable, typeof(T));
            }
            else
            {
                info.AddValue("has_" + name, false);
            }
        }

        #endregion
    }
}
