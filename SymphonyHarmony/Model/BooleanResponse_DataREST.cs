/*
 * Holds one boolean result in a data object for REST responses, keeping it in an
 * STRBooleanResponse struct. BooleanValue reads and writes the struct field and raises a change
 * notification. SynergyRecord returns the value as text and ignores writes.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using Symphony.Conductor.Model;
using Newtonsoft.Json;

namespace Symphony.Harmony.Model
{
    public class BooleanResponse_DataREST : DataObjectBase
    {
        #region Member data

        /// <summary>
        /// A value-type struct, so a new object reads false until a value is set.
        /// </summary>
        private STRBooleanResponse mSerializableData;

        #endregion

        public BooleanResponse_DataREST()
        {
        }

        public BooleanResponse_DataREST( [In] bool bValue )
        {
            mSerializableData.STRBooleanValue = bValue;
            return;
        }

        [JsonProperty]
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

        public override string SynergyRecord
        {
            get
            {
                // bool.ToString gives "True" or "False".
                return mSerializableData.STRBooleanValue.ToString();
            }

            // Assignments are discarded; the value changes only through BooleanValue or the
            // constructor.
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
