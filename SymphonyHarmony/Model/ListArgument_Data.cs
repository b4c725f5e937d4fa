/*
 * Wraps a list of DataObjectBase items so it can travel as a single data object. The list is
 * serialized to JSON through a custom collection converter, and replacing it raises a
 * property-changed notification. The default constructor starts with an empty list, while the
 * other constructor keeps the reference it is given. Validation and field-focus overrides are
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Symphony.Conductor.Model;
using Symphony.Harmony.Core;

namespace Symphony.Harmony.Model
{
    [DataContract]
    public class ListArgument_Data : DataObjectBase
    {
        private List<DataObjectBase> mListValue;

        public ListArgument_Data()
        {
            mListValue = new List<DataObjectBase>();
        }

        public ListArgument_Data(List<DataObjectBase> lValue)
        {
            mListValue = lValue;
        }

        [JsonConverter(typeof(DataObjectCollectionConverter))]
        [JsonProperty]
        public List<DataObjectBase> ListValue
        {
            get
            {
                // A null list can come from the list constructor or the setter; reads replace it
                // with an empty list instead of returning null.
                if (mListValue == null)
                    mListValue = new List<DataObjectBase>();
                return mListValue;
            }
            set
            {
                mListValue = value;
                RaisePropertyChanged("ListValue");
            }
        }

        /// <summary>
        /// Returns the string form of the underlying list; assignments are ignored.
        /// </summary>
        public override String SynergyRecord
        {
            // Reading through ListValue rather than the field means a null list is replaced before
            // ToString runs.
            get { return ListValue.ToString(); }
            set { }
        }

        public override void InitialValidateData()
        {
        }

        public override void SetFieldFocusFlag(String fieldName)
        {
        }
    }
}// end of namespace Symphony.Harmony.Model
