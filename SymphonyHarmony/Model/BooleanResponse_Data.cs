using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Symphony.Conductor.Model;
using Newtonsoft.Json;
#if SYNERGYDOTNET
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
#endif
using System.Xml.XPath;
using System.Xml.Serialization;
using Symphony.Conductor;

namespace Symphony.Harmony.Model
{
    [JsonObject( memberSerialization: MemberSerialization.OptIn )]
    public class BooleanResponse_Data : DataObjectBase
    {
        #region Member data

        private STRBooleanResponse mSerializableData;

        public static List<MemberInfo> SynergyMemberInfo;

        #endregion

        #region Properties

        static BooleanResponse_Data()
        {
            SynergyMemberInfo = new List<MemberInfo>
            {
                typeof( BooleanResponse_Data ).GetRuntimeProperty( "SerializableSynergyRecord" )
            };
        }
        #endregion

        public BooleanResponse_Data()
        {
        }

        public BooleanResponse_Data( [In] bool bValue )
        {
            mSerializableData.STRBooleanValue = bValue;
            return;
        }

        public bool BooleanValue
        {
            get
            {
                return mSerializableData.STRBooleanValue;
            }
            set
            {
                mSerializableData.STRBooleanValue = value;
                RaisePropertyChanged( "BooleanValue" );
            }
        }

        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get
            {
                return structureToByteArray( this.mSerializableData );
            }
            set
            {
                mSerializableData = byteArrayToStructure( value );
            }
        }

        public override string SynergyRecord
        {
            get
            {
                return mSerializableData.STRBooleanValue.ToString();
            }

            set
            {
            }
        }

        #region public methods

        public override void InitialValidateData()
        {
            return;
        }

        /// <summary>
        /// dummy implementation of the SetFieldFocusFlag
        /// </summary>
        /// <param name="fieldName">Name of the field to set</param>
        public override void SetFieldFocusFlag( [In] String fieldName )
        {
            return;
        }
        #endregion
        #region Private Methods

        private byte[] structureToByteArray( [In] STRBooleanResponse tmpSTRUCT )
        {
            MemoryStream lMem = new MemoryStream();
            using ( BinaryWriter lBW = new BinaryWriter( lMem ) )
            {
                lBW.Write( tmpSTRUCT.STRBooleanValue );
            }
            return ( lMem.ToArray() );
        }

        private STRBooleanResponse byteArrayToStructure( [In] byte[] bytearray )
        {
            STRBooleanResponse tmpSTRUCT;
            using ( BinaryReader lBR = new BinaryReader( new MemoryStream( bytearray ) ) )
            {
                tmpSTRUCT.STRBooleanValue = lBR.ReadBoolean();
            }

            return tmpSTRUCT;
        }

        #endregion

    }
}
