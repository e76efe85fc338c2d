/*
 * Serializable pairing of a token id with a value and a tag that says whether the value is a
 * literal string or a data provider. The parameterless constructor gives an empty id, the string
 * type and an empty string value.
 */
using System;
using UnityEngine;

namespace TextUtils
{
    [System.Serializable]
    public class TokenIdValueDescriptor
    {
        public enum DataType
        {
            DataTypeString,
            DataTypeProvider,
        }

        [SerializeField]
        public string tokenId;
        [SerializeField]
        public DataType dataType;
        [SerializeField]
        public object tokenValue;

        public TokenIdValueDescriptor()
        {
            this.tokenId = string.Empty;
            this.dataType = DataType.DataTypeString;
            this.tokenValue = string.Empty;
        }

        public TokenIdValueDescriptor(string id, DataType type, object value)
        {
            this.tokenId = id;
            this.dataType = type;
            this.tokenValue = value;
        }
    }
}
