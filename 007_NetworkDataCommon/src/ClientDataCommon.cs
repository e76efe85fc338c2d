/*
 * Defines small payload classes derived from ClientData (a quantity, a character id, an id of any
 * type, a list and a string-keyed storage), each writing its own named fields through
 * ISerializable, plus a static packer that turns objects into bytes with BinaryFormatter and back.
 * ToByteArray serializes with no type check. FromByteArray attaches a binder that resolves every
 * type named in the stream and throws SerializationException for any type outside a fixed set.
 * Each serialization constructor must read exactly the keys its GetObjectData writes, or
 * deserialization fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace Network.Data.Common
{
    #region Data classes
    /// <summary>
    /// Represents basic data class that only stores quantity
    /// </summary>
    [Serializable]
    public class QuantityData : ClientData, ISerializable
    {
        #region Properties
        /// <summary>
        /// Quantity
        /// </summary>
        public ulong Quantity
        {
            get; private set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="quantity">Quantity</param>
        public QuantityData(ulong quantity)
        {
            Quantity = quantity;
        }
        /// <summary>
        /// ISerializable constructor
        /// </summary>
        /// <param name="info">ISerializable info</param>
        /// <param name="context">ISerializable context</param>
        private QuantityData(SerializationInfo info, StreamingContext context)
        {
            // Reads the key "q", which must match the name GetObjectData writes.
            Quantity = info.GetUInt64("q");
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// ISerializable
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("q", Quantity);
        }
        #endregion
    }

    /// <summary>
    /// Represents basic data class that only stores player/citizen character id
    /// </summary>
    [Serializable]
    public class CharacterData : ClientData, ISerializable
    {
        #region Properties
        /// <summary>
        /// Character id
        /// </summary>
        public ulong CharacterId
        {
            get; private set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="characterId">Character id</param>
        public CharacterData(ulong characterId)
        {
            CharacterId = characterId;
        }
        /// <summary>
        /// ISerializable constructor
        /// </summary>
        /// <param name="info">ISerializable info</param>
        /// <param name="context">ISerializable context</param>
        protected CharacterData(SerializationInfo info, StreamingContext context)
        {
            // Protected rather than private, so derived classes can chain to it and restore the id
            // under the key "cid".
            CharacterId = info.GetUInt64("cid");
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// ISerializable
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Virtual, so a derived class can override it to add its own fields, calling this
            // version to keep "cid".
            info.AddValue("cid", CharacterId);
        }
        #endregion
    }

    /// <summary>
    /// Represents list data class
    /// </summary>
    /// <typeparam name="T">List content type (should be ISerializable class)</typeparam>
    [Serializable]
    public class ClientDataList<T> : ClientData, ISerializable where T : ISerializable
    {
        #region Properties
        /// <summary>
        /// List content
        /// </summary>
        public List<T> Items
        {
            get; private set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ClientDataList()
        {
            Items = new List<T>();
        }
        /// <summary>
        /// ISerializable constructor
        /// </summary>
        /// <param name="info">ISerializable info</param>
        /// <param name="context">ISerializable context</param>
        protected ClientDataList(SerializationInfo info, StreamingContext context)
        {
            // The count comes first so the loop knows how many indexed entries to read; a count of
            // zero gives an empty list.
            int count = info.GetInt32("ic");
            Items = new List<T>();
            for (int i = 0; i < count; ++i)
            {
                // Items are stored under "i0", "i1" and so on, so three items are read back from
                // "i0" to "i2" in their original order.
                Items.Add((T)info.GetValue("i" + i, typeof(T)));
            }
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// ISerializable
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the count under "ic" and then each item under its index, the layout the
            // serialization constructor expects.
            info.AddValue("ic", Items.Count);
            for (int i = 0; i < Items.Count; ++i)
            {
                info.AddValue("i" + i, Items[i]);
            }
        }
        #endregion
    }
    /// <summary>
    /// Represents basic data class with Id
    /// </summary>
    /// <typeparam name="T">Type of Id</typeparam>
    [Serializable]
    public class IdData<T> : ClientData, ISerializable
    {
        #region Properties
        /// <summary>
        /// Specific Id
        /// </summary>
        public T Id
        {
            get; private set;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="id">Specific Id</param>
        public IdData(T id)
        {
            Id = id;
        }
        private IdData(SerializationInfo info, StreamingContext context)
        {
            // The stored value is cast back to T, so T must match the type the sender used.
            Id = (T)info.GetValue("id", typeof(T));
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// ISerializable
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("id", Id);
        }
        #endregion
    }

    /// <summary>
    /// A string-keyed bag of arbitrary values that serializes each entry under paired indexed
    /// names.
    /// </summary>
    [Serializable]
    public sealed class ClientDataStorage : ClientData, ISerializable
    {
        #region Fields
        private readonly Dictionary<string, object> mData;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ClientDataStorage()
        {
            this.mData = new Dictionary<string, object>();
        }

        #endregion

        #region Methods

        public void AddData(string key, object data)
        {
            // A duplicate key throws instead of replacing the existing value.
            if (this.mData.ContainsKey(key))
                throw new System.ArgumentException("Storage contains element with such a key.");
            this.mData.Add(key, data);
        }

        public void RemoveData(string key)
        {
            // Removing a key that is absent does nothing.
            if (this.mData.ContainsKey(key)) this.mData.Remove(key);
        }

        #endregion

        #region Properties
        public object this[string key]
        {
            // Returns null both for a missing key and for a key stored with a null value, so
            // callers cannot tell these cases apart.
            get { return this.mData.ContainsKey(key) ? this.mData[key] : null; }
        }
        #endregion

        #region ISerializable

        private ClientDataStorage(SerializationInfo info, StreamingContext context)
        {
            this.mData = new Dictionary<string, object>();
            // Pairs are read by index, so "k0" goes with "v0" and "k1" with "v1"; every key is
            // unique because it came from a dictionary.
            int count = info.GetInt32("c");
            for (int i = 0; i < count; i++)
            {
                string key = info.GetString("k" + i);
                object value = info.GetValue("v" + i, typeof (object));
                this.mData.Add(key, value);
            }
        }

        /// <summary>
        /// Storing "a" as 5 and "b" as null writes c=2, k0="a", v0=5 typed Int32, k1="b" and
        /// v1=null typed object.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("c", this.mData.Count);

            int c = 0;
            foreach (KeyValuePair<string, object> kvp in this.mData)
            {
                info.AddValue("k" + c, kvp.Key);
                // Each value is written with its runtime type so the reader can rebuild it;
                // GetType would throw on null, so null values are given object as their type.
                info.AddValue("v" + c, kvp.Value, kvp.Value != null ? kvp.Value.GetType() : typeof(object));
                // The counter keeps each key and its value under the same index no matter what
                // order the dictionary enumerates in.
                c++;
            }
        }

        #endregion
    }
    #endregion

    public static class NetworkDataPacker
    {
        #region Methods

        public static object FromByteArray(byte[] data)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is consulted for every type named in the stream, so an unlisted type
            // aborts the whole call with SerializationException.
            formatter.Binder = new ClientDataBinder();
            object result = formatter.Deserialize(new System.IO.MemoryStream(data));
            return result;
        }

        public static byte[] ToByteArray(object obj)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            formatter.Serialize(stream, obj);
            // GetBuffer hands back the stream's internal buffer without copying it.
            return stream.GetBuffer();
        }

        #endregion

        #region ClientDataBinder
        /// <summary>
        /// Lets the unpacker build only the network data classes and the plain values they hold:
        /// primitives, strings, decimals, dates, enums, and arrays and generic collections of these.
        /// </summary>
        private sealed class ClientDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Combines the two parts into an assembly-qualified name; if the type cannot be
                // found, GetType returns null, which is rejected just like a type that is not
                // allowed.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Not a network data type: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Checks recursively, so a type is allowed only if every element type and generic
            /// argument at any depth is allowed as well.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    // An array is judged by its element type, so ulong[] passes and object[]
                    // fails.
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    Type definition = type.GetGenericTypeDefinition();
                    // List<ulong> passes because the List definition is in
                    // System.Collections.Generic and ulong is primitive. Dictionary<string,
                    // object> fails because object is not in the allowed set.
                    return Array.TrueForAll(type.GetGenericArguments(), IsAllowed)
                        && (definition.IsSubclassOf(typeof(ClientData)) || definition == typeof(Nullable<>) || definition.Namespace == "System.Collections.Generic");
                }
                // Besides ClientData subclasses, only this set of scalar types may appear in a
                // stream.
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(Guid) || type.IsSubclassOf(typeof(ClientData));
            }
        }
        #endregion
    }
}
