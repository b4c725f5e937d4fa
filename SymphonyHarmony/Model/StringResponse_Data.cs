using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Dynamic;
using System.ServiceModel;
using Newtonsoft.Json;
using Symphony.Core;
using Symphony.Conductor;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Model
{
    /// <summary>
    /// String response allows for a method return a different data type than the default provided 
    /// focustype for a focus
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class StringResponse_Data : DataObjectBase
    {
        /// <summary>
        /// Holds the only state of this class. StringValue and SynergyRecord both read and write
        /// this one string.
        /// </summary>
        STRStringResponse mSerializableData;
        /// <summary>
        /// Names the property the framework serializes through reflection. If
        /// SerializableSynergyRecord is renamed, GetRuntimeProperty returns null and the list holds
        /// a null entry.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo = new List<MemberInfo> { typeof(StringResponse_Data).GetRuntimeProperty("SerializableSynergyRecord") };

        #region Constructors

        public StringResponse_Data()
        {
            // Starts empty rather than null, because BinaryWriter.Write(string) throws
            // ArgumentNullException on null and the record could not be serialized.
            mSerializableData.STRStringValue = "";
        }

        public StringResponse_Data([In]string sValue)
        {
            mSerializableData.STRStringValue = sValue;
        }

        public StringResponse_Data([In]int sLength)
        {
            // Pre-fills the value with sLength spaces, so 5 gives five blanks. A negative length
            // throws ArgumentOutOfRangeException.
            mSerializableData.STRStringValue = new string(' ', sLength);
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Only this property goes to JSON (OptIn). The bytes are a length-prefixed UTF-8 string,
        /// so "abc" becomes 03 61 62 63.
        /// </summary>
        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get { return (structureToByteArray(mSerializableData)); }
            [param: In]
            set { mSerializableData = byteArrayToStructure(value); }
        }

        #endregion

        #region Properties


        public string StringValue
        {
            get { return mSerializableData.STRStringValue; }
            [param: In]
            set { mSerializableData.STRStringValue = value; }
        }

        /// <summary>
        /// Reads and writes the same field as StringValue, so the two are always equal.
        /// </summary>
        public override string SynergyRecord
        {
            get { return mSerializableData.STRStringValue; }
            [param: In]
            set { mSerializableData.STRStringValue = value; }
        }

        #endregion

        #region Data Validation

        /// <summary>
        /// InitialValidateData
        /// 
        /// All data elements loaded into this object are to be checked for Null or empty content.
        /// Any required data not provided is to be flagged and the appropriate exception thrown.
        /// If required data default data may be set here on input.
        /// Must be called after loading or setting values but before processing the Structure.
        /// </summary>
        public override void InitialValidateData()
        {
        }

        public override void SetFieldFocusFlag([In]string fieldName)
        {
        }

        #endregion

        #region Marshalling/Serialization

        /// <summary>
        /// ToArray is called after the writer is disposed. MemoryStream.ToArray still returns the
        /// data once the stream is closed.
        /// </summary>
        private static byte[] structureToByteArray([In]STRStringResponse tmpSTRUCT)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    binaryWriter.Write(tmpSTRUCT.STRStringValue);
                }
                return (memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Reads exactly one length-prefixed string and ignores any trailing bytes. A truncated
        /// array throws EndOfStreamException, and a null array throws ArgumentNullException.
        /// </summary>
        private static STRStringResponse byteArrayToStructure([In]byte[] bytearray)
        {
            STRStringResponse returnedStructure;
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytearray)))
            {
                returnedStructure.STRStringValue = binaryReader.ReadString();
            }
            return (returnedStructure);
        }
        #endregion
    }

    /// <summary>
    /// String response allows for a method return a different data type than the default provided 
    /// focustype for a focus
    /// </summary>
    public class StringResponse_DataREST : DataObjectBase
    {
        /// <summary>
        /// Same single-string state as StringResponse_Data, but the string itself is marked for
        /// JSON instead of a byte form.
        /// </summary>
        STRStringResponse mSerializableData;

        #region Constructors

        public StringResponse_DataREST()
        {
            mSerializableData.STRStringValue = "";
        }

        public StringResponse_DataREST([In]string sValue)
        {
            mSerializableData.STRStringValue = sValue;
        }

        /// <summary>
        /// Pre-fills the value with sLength spaces; a negative length throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public StringResponse_DataREST([In]int sLength)
        {
            mSerializableData.STRStringValue = new string(' ', sLength);
        }

        #endregion

        #region Properties

        [JsonProperty]
        public string StringValue
        {
            get { return mSerializableData.STRStringValue; }
            [param: In]
            set { mSerializableData.STRStringValue = value; }
        }

        public override string SynergyRecord
        {
            get { return mSerializableData.STRStringValue; }
            [param: In]
            set { mSerializableData.STRStringValue = value; }
        }

        #endregion

        #region Data Validation

        /// <summary>
        /// InitialValidateData
        /// 
        /// All data elements loaded into this object are to be checked for Null or empty content.
        /// Any required data not provided is to be flagged and the appropriate exception thrown.
        /// If required data default data may be set here on input.
        /// Must be called after loading or setting values but before processing the Structure.
        /// </summary>
        public override void InitialValidateData()
        {
        }

        public override void SetFieldFocusFlag([In]string fieldName)
        {
        }

        #endregion

        #region Marshalling/Serialization

        private static byte[] structureToByteArray([In]STRStringResponse tmpSTRUCT)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    binaryWriter.Write(tmpSTRUCT.STRStringValue);
                }
                return (memoryStream.ToArray());
            }
        }

        private static STRStringResponse byteArrayToStructure([In]byte[] bytearray)
        {
            STRStringResponse returnedStructure;
            using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytearray)))
            {
                returnedStructure.STRStringValue = binaryReader.ReadString();
            }
            return (returnedStructure);
        }
        #endregion
    }
}
