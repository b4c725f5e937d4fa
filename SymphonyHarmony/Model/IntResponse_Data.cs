/*
 * Holds one 64-bit integer response value as a data object. Only SerializableSynergyRecord is
 * opted into JSON, so the value travels as bytes that hold the number's decimal text. IntValue and
 * SynergyRecord are typed and text views of the same stored record.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using System.IO;
using System.Runtime.InteropServices;

using Newtonsoft.Json;
using Symphony.Conductor.Model;


namespace Symphony.Harmony.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IntResponse_Data : DataObjectBase
    {
        private STRIntResponse mSerializableData;

        /// <summary>
        /// Registers the one reflected property that carries the record; GetRuntimeProperty returns
        /// null if that name does not match.
        /// </summary>
        static IntResponse_Data()
        {
            SynergyMemberInfo = new List<MemberInfo>
            {
                typeof(IntResponse_Data).GetRuntimeProperty("SerializableSynergyRecord")
            };
        }

        public IntResponse_Data()
        {
            mSerializableData.STRIntValue = 0;
        }

        public IntResponse_Data([In] long iValue)
        {
            mSerializableData.STRIntValue = iValue;
        }

        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get { return structureToByteArray(mSerializableData); }
            set { mSerializableData = byteArrayToStructure(value); }
        }

        public long IntValue
        {
            get { return mSerializableData.STRIntValue; }
            set { mSerializableData.STRIntValue = value; }
        }

        public override String SynergyRecord
        {
            get { return mSerializableData.STRIntValue.ToString(); }
            // long.Parse throws on text that is empty, non-numeric or outside the long range, and
            // the stored value is then left unchanged.
            set { mSerializableData.STRIntValue = long.Parse(value); }
        }

        public static List<MemberInfo> SynergyMemberInfo;

        public override void InitialValidateData()
        {

        }

        public override void SetFieldFocusFlag([In] string fieldName)
        {
        }

        private static byte[] structureToByteArray([In] STRIntResponse tmpSTRUCT)
        {

            MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                // BinaryWriter writes a length-prefixed UTF-8 string, so 42 becomes the bytes 2,
                // '4', '2' and not eight raw integer bytes.
                bw.Write(tmpSTRUCT.STRIntValue.ToString());
            }
            return ms.ToArray();
        }

        private static STRIntResponse byteArrayToStructure([In] byte[] bytearray)
        {
            BinaryReader br;
            MemoryStream ms = new MemoryStream(bytearray);
            STRIntResponse returnRec;

            using (br = new BinaryReader(ms))
            {
                // Reads back the layout that structureToByteArray writes; on an empty array
                // ReadString throws EndOfStreamException.
                returnRec.STRIntValue = Int64.Parse(br.ReadString());
            }

            return returnRec;
        }
    }
}
