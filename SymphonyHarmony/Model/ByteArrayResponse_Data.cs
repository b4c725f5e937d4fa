/*
 * Holds a byte array as a data-contract object. Only ByteArrayValue is marked DataMember, so it is
 * the one member a DataContract serializer writes and reads. SynergyRecord always returns null and
 * ignores writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Model
{
    [DataContract]
    public class ByteArrayResponse_Data : DataObjectBase
    {
        #region Member data

        private byte[] mByteArrayValue;

        #endregion

        public ByteArrayResponse_Data()
        {
        }

        public ByteArrayResponse_Data( [In] byte[] baValue )
        {
            // Stores the caller's array reference without copying it, so later changes to that
            // array show through ByteArrayValue.
            mByteArrayValue = baValue;
            return;
        }

        [DataMember]
        public byte[] ByteArrayValue
        {
            get
            {
                return mByteArrayValue;
            }
            set
            {
                // Setting the property raises a change notification; the constructor path does
                // not.
                mByteArrayValue = value;
                RaisePropertyChanged( "ByteArrayValue" );
            }
        }

        public override string SynergyRecord
        {
            get
            {
                // Null for every instance, so callers reading SynergyRecord must handle null.
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// dummy implementation of the data validation
        /// </summary>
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
    }
}
