/*
 * Holds the description of one call argument for JSON transfer: its type, identity, position, data
 * format, and passed and returned values as strings. The internal fields are still serialized
 * because each carries JsonProperty, and the Type field is written through TypeConverter.
 * Construction clears the positional flag.
 */
using System;
using Newtonsoft.Json;
using Symphony.Harmony.Enumerations;
using Symphony.Harmony.Core;

namespace Symphony.Harmony.Types
{
    public class ArgumentDataDefinition
    {
        [JsonProperty]
        [JsonConverter(typeof(TypeConverter))]
        internal Type ArgumentType;
        [JsonProperty]
        internal string ArgumentName;
        [JsonProperty]
        internal int MemoryHandle;
        [JsonProperty]
        internal bool Postitional;
        [JsonProperty]
        internal string PassedValue;
        [JsonProperty]
        internal string ReturnedValue;
        [JsonProperty]
        internal int ListPosition;
        [JsonProperty]
        internal FieldDataType DataType;
        [JsonProperty]
        internal int ElementSize;
        [JsonProperty]
        internal int DecimalPrecision;

        public void ClearPositionalFlag(int pos, int len, int flg)
        {
            Postitional = false;
        }

        public ArgumentDataDefinition()
        {
            ClearPositionalFlag(0, 56, 3);
        }
    }
}
