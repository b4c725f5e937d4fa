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
        STRStringResponse mSerializableData;
        public static List<MemberInfo> SynergyMemberInfo = new List<MemberInfo> { typeof(StringResponse_Data).GetRuntimeProperty("SerializableSynergyRecord") };

        #region Constructors

        public StringResponse_Data()
        {
            mSerializableData.STRStringValue = "";
        }

        public StringResponse_Data([In]string sValue)
        {
            mSerializableData.STRStringValue = sValue;
        }

        public StringResponse_Data([In]int sLength)
        {
            mSerializableData.STRStringValue = new string(' ', sLength);
        }

        #endregion

        #region Serialization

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

    /// <summary>
    /// String response allows for a method return a different data type than the default provided 
    /// focustype for a focus
    /// </summary>
    public class StringResponse_DataREST : DataObjectBase
    {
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

    [Synergex.SynergyDE.SynStructAttribute(md = 128, sz = 52, nm = "Symphony.Harmony.Model.STRSysinfo")]
    public sealed partial class SysInfo : Synergex.SynergyDE.IStructWrapper<SysInfo>
    {
        public Synergex.SynergyDE.AlphaDesc FullRecord;
        public static Synergex.SynergyDE.AlphaDesc FullRecordDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 15, of = 10)]
        public Synergex.SynergyDE.AlphaDesc str_framework_verison;
        public static Synergex.SynergyDE.AlphaDesc FrameworkVersionDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 22, sz = 4, of = 48)]
        public Synergex.SynergyDE.IntegerDesc str_current_domain_count;
        public static Synergex.SynergyDE.IntegerDesc CurrentDomainCountDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 10, of = 0)]
        public Synergex.SynergyDE.AlphaDesc str_api_verion;
        public static Synergex.SynergyDE.AlphaDesc ApiVersionDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 15, of = 25)]
        public Synergex.SynergyDE.AlphaDesc str_synergy_version;
        public static Synergex.SynergyDE.AlphaDesc SynergyVersionDescriptor;
        private IntPtr recordPointer;
        #region Initialization
        public SysInfo()
            : base()
        {
        }

        public static SysInfo CreateFrom(ref SysinfoStructure ptr)
        {
            System.IntPtr mappedAddress;
            SysInfo retval = new SysInfo();
            mappedAddress = Synergex.SynergyDE.SysUtil2.MakePtr<SysinfoStructure>(ref ptr);
            retval.InitDescr(mappedAddress, 0);
            return retval;
        }

        public SysInfo(ref SysinfoStructure ptr)
        {
            System.IntPtr mappedAddress;
            mappedAddress = Synergex.SynergyDE.SysUtil2.MakePtr<SysinfoStructure>(ref ptr);
            InitDescr(mappedAddress, 0);
            InitRegion(0, 52, 3);
        }

        public unsafe void InitDescr(IntPtr ptr, int offs)
        {
            FullRecord = new Synergex.SynergyDE.AlphaDesc(ptr, offs, 52);
            str_framework_verison = new Synergex.SynergyDE.AlphaDesc(ptr, (10 + offs), 15);
            str_current_domain_count = new Synergex.SynergyDE.IntegerDesc(ptr, (48 + offs), 4);
            str_api_verion = new Synergex.SynergyDE.AlphaDesc(ptr, (0 + offs), 10);
            str_synergy_version = new Synergex.SynergyDE.AlphaDesc(ptr, (25 + offs), 15);
            recordPointer = new IntPtr(((byte*)ptr) + offs);
        }

        public void InitApply()
        {
            InitRegion(0, 52, 3);
        }

        static SysInfo()
        {
            FullRecordDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(0, 52);
            FrameworkVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(10, 15);
            CurrentDomainCountDescriptor = Synergex.SynergyDE.IntegerDesc.CreateRelative(48, 4);
            ApiVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(0, 10);
            SynergyVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(25, 15);
        }
        #endregion

        public static void NoOperation()
        {
        }

        public SysInfo Assign(SysInfo rhs)
        {
            Synergex.SynergyDE.SysUtil2.MakeRef<SysinfoStructure>(recordPointer) = Synergex.SynergyDE.SysUtil2.MakeRef<SysinfoStructure>(rhs.recordPointer);
            return this;
        }

        public unsafe void InitRegion(int pos, int len, int flg)
        {
            Synergex.SynergyDE.SysRoutines.init(new IntPtr(((byte*)recordPointer) + pos), Synergex.SynergyDE.SysUtil2.MakePtr<DefaultImage>(ref Defaults), pos, len);
        }
    }
}
