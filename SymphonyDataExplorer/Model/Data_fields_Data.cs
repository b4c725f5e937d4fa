/*
 * Presents one row of a field list as a bindable data object over a 36-byte Synergy record: a
 * 32-byte field name followed by a 4-byte boolean select flag. Each instance allocates its own
 * 40-byte unmanaged buffer, binds a DataFieldsAccessor onto it and frees it in the finalizer;
 * properties read and write that buffer, validate the changed field by number and raise change
 * notifications. Field metadata, names and headings sit in static lists shared by every instance.
 * The class also sorts rows by column, serializes both values to bytes for JSON, and offers a
 * command that toggles the flag and raises FieldSelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Text;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Symphony.Conductor;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using Symphony.Conductor.Commands;
using Symphony.Conductor.Converters;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.IO;

namespace SymphonyDataExplorer.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public partial class Data_fields_Data : DataObjectBase
    {
        /// <summary>
        /// Holds the PropertyInfo for SerializableSynergyRecord, looked up by reflection from its
        /// name string; renaming that property makes GetRuntimeProperty return null, which would
        /// then be the list's only entry.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo = new List<MemberInfo> { typeof(Data_fields_Data).GetRuntimeProperty("SerializableSynergyRecord") };
        public static string RPSStructureName;
        public static int RPSStructureSize;
        private static List<BaseFieldInformation> mStaticFieldList;
        private static Dictionary<string, int> mStaticFieldDictionary;
        private static List<string> mStaticFieldNameList;
        private static List<string> mStaticFieldHeadingList;
        /// <summary>
        /// Ignores all three arguments and sets the structure name and a size of 36, the same value
        /// StructureSize returns; the 56 passed by the static constructor has no effect.
        /// </summary>
        public static void InitializeRecordInfo(int pos, int len, int flg)
        {
            RPSStructureName = "DATA_FIELDS";
            RPSStructureSize = 36;
        }
        /// <summary>
        /// Runs once per type, so the field list, dictionary, names and headings built here are
        /// shared by all instances through configureFieldInfo and setFieldNames.
        /// </summary>
        static Data_fields_Data()
        {
            InitializeRecordInfo(0, 56, 3);

            mStaticFieldList = new List<BaseFieldInformation>();
            mStaticFieldDictionary = new Dictionary<string, int>();
            mStaticFieldNameList = new List<string>();
            mStaticFieldHeadingList = new List<string>();
            // The position and length pairs 1/32 and 33/4 place the two fields back to back, bytes
            // 1 to 32 for the name and 33 to 36 for the flag, filling the 36-byte record exactly.
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "FIELD_NAME", "Field_name", "", "", "", "FIELD_NAME", 1, 32, 0, 0, 0, 0, "ALPHA", false, 0, 0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "SELECT_DATA", "Select_data", "", "", "", "SELECT_DATA", 33, 4, 0, 0, 0, 0, "BOOLEAN", false, 0, 0);
            // Names and headings are parallel lists matched by index, so each field's property
            // name and its column heading must be added together and in the same order.
            mStaticFieldNameList.Add("Field_name");
            mStaticFieldHeadingList.Add("Field name");
            mStaticFieldNameList.Add("Select_data");
            mStaticFieldHeadingList.Add("Select?");
        }
        /// <summary>
        /// Stays true through construction; only the parameterless constructor resets it to false,
        /// so only on such an object does the first SynergyRecord assignment save
        /// OriginalSynergyRecord, after which the flag stays true.
        /// </summary>
        private Boolean mDoneSynergyRecordValue;
        /// <summary>
        /// Ignores its arguments and creates one converter of each kind; SerializableSynergyRecord
        /// relies on mAlphaConveter to turn the field name into a String and back.
        /// </summary>
        public void InitConverters(int pos, int len, int flg)
        {
            mDateConveter = new SynergyDecimalDateConverter();
            mAlphaConveter = new SynergyAlphaConverter();
            mDecimalConveter = new SynergyDecimalConverter();
            mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
            mIntegerConveter = new SynergyIntConverter();
            mAlphaYNConveter = new SynergyAlphaYNConverter();
        }
        private Symphony.Conductor.Converters.SynergyDecimalDateConverter mDateConveter;
        private Symphony.Conductor.Converters.SynergyAlphaConverter mAlphaConveter;
        private Symphony.Conductor.Converters.SynergyDecimalConverter mDecimalConveter;
        private Symphony.Conductor.Converters.SynergyImpliedDecimalConverter mImpliedDecimalConveter;
        private Symphony.Conductor.Converters.SynergyIntConverter mIntegerConveter;
        private Symphony.Conductor.Converters.SynergyAlphaYNConverter mAlphaYNConveter;

        /// <summary>
        /// Constructor
        /// </summary>
        public Data_fields_Data()
        {
            // Allocation, accessor binding and converter creation come before every other step
            // because all later calls read or write the record through RecordHandle or
            // RecordAccessor.
            if (RecordHandle == IntPtr.Zero)
            {
                AllocateRecord();
                // Building the accessor constructs DataFieldsMainRecord over the buffer, which
                // binds the field descriptors and runs InitStructure over the 36 record bytes.
                RecordAccessor = new DataFieldsAccessor(ref SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle));
                InitConverters(0, 40, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            this.configureFieldInfo();
            this.setFieldNames();
            this.InitData();
            mDoneSynergyRecordValue = false;
            this.extendedConstructor();
        }

        /// <summary>
        /// Constructor using synergy record
        /// </summary>
        /// <param name="synRec">The synergy record as a string</param>
        public Data_fields_Data([In]string synRec)
        {
            if (RecordHandle == IntPtr.Zero)
            {
                AllocateRecord();
                RecordAccessor = new DataFieldsAccessor(ref SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle));
                InitConverters(0, 40, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            // Marks the object as not new, since its contents are loaded from the supplied record
            // rather than initialised.
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            // The string is stored straight into the 36-byte record descriptor instead of going
            // through the SynergyRecord setter, so no validation runs, no change events fire and
            // OriginalSynergyRecord is not set; InitData is not called, so the string replaces
            // what InitStructure wrote.
            RecordAccessor.Record.data_fields_main.RecordDesc.Store(synRec);
            this.extendedConstructor();
        }

        public Data_fields_Data([In, SynLoadAttribute(tp = 44, tn = "SymphonyDataExplorer.Model.STRData_fields")] Synergex.SynergyDE.Gen_Couple<DataFieldsRaw, DataFieldsRecord> synRec)
        {
            if (RecordHandle == IntPtr.Zero)
            {
                AllocateRecord();
                RecordAccessor = new DataFieldsAccessor(ref SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle));
                InitConverters(0, 40, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            // Assign copies the 36 raw bytes from the couple's wrapper into this object's own
            // buffer, so later changes here do not alter the caller's record; as with the string
            // form, no validation or events run.
            RecordAccessor.Record.data_fields_main.Assign(synRec.wrapper);
            this.extendedConstructor();
        }

        /// <summary>
        /// Constructor using a Synergy record with a specific notify order
        /// </summary>
        /// <param name="synRec">The synergy record as a string</param>
        public Data_fields_Data([In]string synRec, [In]DataObjectNotificationState notifyUI)
        {
            if (RecordHandle == IntPtr.Zero)
            {
                AllocateRecord();
                RecordAccessor = new DataFieldsAccessor(ref SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle));
                InitConverters(0, 40, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            // The notification mode is set before the record is loaded, so it already applies to
            // anything raised afterwards, including by extendedConstructor.
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            RecordAccessor.Record.data_fields_main.RecordDesc.Store(synRec);
            this.extendedConstructor();
        }

        public Data_fields_Data([In, SynLoadAttribute(tp = 44, tn = "SymphonyDataExplorer.Model.STRData_fields")] Synergex.SynergyDE.Gen_Couple<DataFieldsRaw, DataFieldsRecord> synRec, [In]DataObjectNotificationState notifyUI)
        {
            if (RecordHandle == IntPtr.Zero)
            {
                AllocateRecord();
                RecordAccessor = new DataFieldsAccessor(ref SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle));
                InitConverters(0, 40, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            RecordAccessor.Record.data_fields_main.Assign(synRec.wrapper);
            this.extendedConstructor();
        }

        /// <summary>
        /// Points the instance at the shared static list and dictionary rather than copies, so a
        /// change made through one instance's mfieldArray or mfieldDictionary is seen by all
        /// instances.
        /// </summary>
        private void configureFieldInfo()
        {
            this.mfieldArray = mStaticFieldList;
            this.mfieldDictionary = mStaticFieldDictionary;
        }

        /// <summary>
        /// Shares the static name and heading lists in the same way.
        /// </summary>
        private void setFieldNames()
        {
            this.mFieldNames = mStaticFieldNameList;
            this.mFieldHeadings = mStaticFieldHeadingList;
        }

        /// <summary>
        /// At most one of these two flags is true at a time, because each focus setter first clears
        /// both through clearFocus.
        /// </summary>
        private bool mField_nameIsFocused;
        private bool mSelect_dataIsFocused;
        [SynLoadAttribute(tp=1)]
        [JsonProperty]
        public AlphaDesc Field_name
        {
            [SynLoadAttribute(tp=1)]
            get
            {
                // Returns a copy of the 32-byte name after f_atrim, so comparison, sorting,
                // serialization and the selection event all work on this trimmed form, not on the
                // raw bytes.
                return (AlphaDesc)SysRoutines.f_atrim(RecordAccessor.Record.data_fields_main.field_name).ValueCopy();
            }
            [param:In]
            [param:SynLoadAttribute(tp=1)]
            set
            {
                // Stores, validates field 1 and raises PropertyChanged only when op_NES reports
                // the new value differs, so assigning an equal value does nothing.
                if (AlphaDesc.op_NES(RecordAccessor.Record.data_fields_main.field_name, value))
                {
                    RecordAccessor.Record.data_fields_main.field_name.Store(value);
                    this.ValidateEnteredData(1);
                    this.RaisePropertyChanged("Field_name");
                }
            }
        }
        [JsonProperty]
        public Boolean Select_data
        {
            get
            {
                // Reads the flag straight from the buffer struct at RecordHandle rather than
                // through RecordAccessor; both views cover the same bytes.
                return SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle).Buffer.data_fields_main.select_data;
            }
            [param:In]
            set
            {
                // Same change test as Field_name: only a different value is written, validated as
                // field 2 and announced.
                if (SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle).Buffer.data_fields_main.select_data != value)
                {
                    SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle).Buffer.data_fields_main.select_data=value;
                    this.ValidateEnteredData(2);
                    this.RaisePropertyChanged("Select_data");
                }
            }
        }
        /// <summary>
        /// Get or set the synergy record as a string.
        /// </summary>
        public override String SynergyRecord
        {
            // Returns all 36 bytes of the record as one string, name first, then the flag's bytes.
            get { return RecordAccessor.Record.data_fields_main.RecordDesc.ToString(); }
            // Loads a whole record: the first assignment on a parameterless-built object saves the
            // value as OriginalSynergyRecord, then the bytes are stored, each field is marked
            // valid and, when mValidateSynergyData is true, revalidated by number, and finally a
            // null-name PropertyChanged refreshes every binding before RaiseSynergyRecordChanged.
            [param:In] set {
                if (!mDoneSynergyRecordValue)
                {
                    OriginalSynergyRecord = value;
                }
                mDoneSynergyRecordValue = true;
                setUsed();
                RecordAccessor.Record.data_fields_main.RecordDesc.Store(value);
                this.SetFieldValid("Field_name");
                if (mValidateSynergyData==true)
                {
                    this.ValidateEnteredData(1);
                }
                this.SetFieldValid("Select_data");
                if (mValidateSynergyData==true)
                {
                    this.ValidateEnteredData(2);
                }
                this.RaisePropertyChanged(null);
                RaiseSynergyRecordChanged();
            }
        }
        /// <summary>
        /// Initialize the data of the Synergy Record.
        /// </summary>
        public override void InitData()
        {
            // Resets bytes 0 to 35 from the record's initial values, raises PropertyChanged with a
            // null name so every bound property refreshes, then lets the base class run its own
            // reset.
            RecordAccessor.Record.data_fields_main.InitStructure(0,36,3);
            this.RaisePropertyChanged(null);
            base.InitData();
        }

        /// <summary>
        /// Validates the data properties of this object. This often need to override the one in the parent class (this one).
        /// </summary>
        public override void InitialValidateData()
        {
            // Validates both fields in field-number order and raises a change for each, even when
            // neither value has changed.
            ValidateEnteredData(1);
            this.RaisePropertyChanged("Field_name");
            ValidateEnteredData(2);
            this.RaisePropertyChanged("Select_data");
        }

        /// <summary>
        /// This will set field focus.
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        public override void SetFieldFocusFlag([In]string fieldName)
        {
            // Matching is exact and case-sensitive on the upper-case record names, so passing the
            // property name "Field_name" falls to the else branch and sets mCurrentField to 0.
            if (fieldName == "FIELD_NAME")
            {
                mCurrentField = 1;
            }
            else if (fieldName == "SELECT_DATA")
            {
                mCurrentField = 2;
            }
            else
            {
                mCurrentField = 0;
            }
            this.RaisePropertyChanged("CurrentFieldInfo");
        }

        /// <summary>
        /// Gets the field info for the currently selected field.
        /// </summary>
        public String CurrentFieldInfo
        {
            get
            {
                // Every branch returns an empty string, so the result is the same for any
                // mCurrentField.
                switch(mCurrentField)
                {
                    case 1:
                        return "";
                    case 2:
                        return "";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Get or set enabled state of the Field_name field.
        /// </summary>
        public Boolean Field_nameIsEnabled
        {
            get
            {
                // GetFieldEnabledState and SetFieldEnabledState key the state by field number: 1
                // for Field_name, 2 for Select_data; the read-only helpers below use the same
                // numbers.
                return  GetFieldEnabledState(1);
            }
            [param:In]
            set
            {
                SetFieldEnabledState(1,value);
                // These UI-state properties are not held in the record bytes and are announced
                // through RaiseNonRPSPropertyChanged instead of RaisePropertyChanged.
                this.RaiseNonRPSPropertyChanged("Field_nameIsEnabled");
            }
        }
        /// <summary>
        /// Get or set enabled state of the Select_data field.
        /// </summary>
        public Boolean Select_dataIsEnabled
        {
            get
            {
                return  GetFieldEnabledState(2);
            }
            [param:In]
            set
            {
                SetFieldEnabledState(2,value);
                this.RaiseNonRPSPropertyChanged("Select_dataIsEnabled");
            }
        }
        /// <summary>
        /// Gets focus state for Field_name field and sets other fields to false.
        /// </summary>
        public bool Field_nameIsFocused
        {
            get
            {
                return mField_nameIsFocused;
            }
            [param:In]
            set
            {
                // Clearing comes first so the new flag is the only one set. For example, with
                // Select_data focused, setting this to true makes clearFocus set its guard, skip
                // Field_name, set Select_dataIsFocused to false (whose own clearFocus call returns
                // at once), drop the guard, and only then store true here and raise the change.
                this.clearFocus();
                this.mField_nameIsFocused = value;
                this.RaiseNonRPSPropertyChanged("Field_nameIsFocused");
            }
        }
        /// <summary>
        /// Gets focus state for Select_data field and sets other fields to false.
        /// </summary>
        public bool Select_dataIsFocused
        {
            get
            {
                return mSelect_dataIsFocused;
            }
            [param:In]
            set
            {
                this.clearFocus();
                this.mSelect_dataIsFocused = value;
                this.RaiseNonRPSPropertyChanged("Select_dataIsFocused");
            }
        }
        /// <summary>
        /// Get or set readonly state of the Field_name field.
        /// </summary>
        public Boolean Field_nameIsReadOnly
        {
            get
            {
                return  GetFieldReadOnlyState(1);
            }
            [param:In]
            set
            {
                SetFieldReadOnlyState(1,value);
                this.RaiseNonRPSPropertyChanged("Field_nameIsReadOnly");
            }
        }
        /// <summary>
        /// Get or set readonly state of the Select_data field.
        /// </summary>
        public Boolean Select_dataIsReadOnly
        {
            get
            {
                return  GetFieldReadOnlyState(2);
            }
            [param:In]
            set
            {
                SetFieldReadOnlyState(2,value);
                this.RaiseNonRPSPropertyChanged("Select_dataIsReadOnly");
            }
        }
        /// <summary>
        /// Clears focus on all field focus objects.
        /// </summary>
        private void clearFocus()
        {
            // doingClearFocus stops re-entry: the focus setters called below each call clearFocus
            // again, and those calls return at once while the flag is set instead of recursing
            // without end.
            if (!doingClearFocus)
            {
                doingClearFocus = true;
                if (this.Field_nameIsFocused)
                {
                    this.Field_nameIsFocused = false;
                }
                if (this.Select_dataIsFocused)
                {
                    this.Select_dataIsFocused = false;
                }
                doingClearFocus = false;
            }
        }

        /// <summary>
        /// Pass in the field name and the error details to be set.
        /// </summary>
        /// <param name="fldName">Field name to be checked.</param>
        /// <param name="errorText">Text to be set into detail image property.</param>
        public void FieldErrorDetails([In]string fldName, [In]string errorText)
        {
            // Records the error text through setErrorDetails, then raises PropertyChanged under
            // fldName so bindings on that name refresh.
            setErrorDetails(fldName, errorText);
            this.RaisePropertyChanged(fldName);
        }

        /// <summary>
        /// This method will set a field valid and refresh the GUI.
        /// </summary>
        /// <param name="fldName">The field name to refresh the GUI of.</param>
        public void FieldValidDetails([In]String fldName)
        {
            // Counterpart to FieldErrorDetails: marks the field valid, then raises the same
            // refresh.
            this.SetFieldValid(fldName);
            this.RaisePropertyChanged(fldName);
        }

        /// <summary>
        /// A 4-byte holder for the comparison value; CompareObjects writes into it in every branch
        /// and returns it at the end.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        private struct CompareResult
        {
            [FieldOffset(0)]
            public Int32 result;
        }

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        private struct CompareResultHolder
        {
            [FieldOffset(0)]
            public CompareResult Result;
        }

        /// <summary>
        /// Compares two objects.
        /// </summary>
        /// <param name="obj1">The first object.</param>
        /// <param name="obj2">The second object.</param>
        /// <param name="colName">Column name to be compared.</param>
        /// <param name="sortDir">Ascending or descending.</param>
        /// <returns>-1, 0 or 1 depending on the values and the sort direction.</returns>
        public override Int32 CompareObjects([In]Object obj1, [In]Object obj2, [In]String colName, [In]SynergySortOrder sortDir)
        {
            // Both objects are cast to Data_fields_Data, so passing any other type throws
            // InvalidCastException.
            CompareResultHolder comparison = new CompareResultHolder();
            if (colName == "Field_name")
            {
                if (((Data_fields_Data)obj1).Field_name == ((Data_fields_Data)obj2).Field_name)
                {
                    comparison.Result.result=0;
                }
                else
                {
                    // Ascending maps a greater first name to -1 and a smaller one to 1, and
                    // Descending reverses this; for example obj1 "ZIP" against obj2 "CITY" under
                    // Ascending gives -1, since "ZIP" is greater.
                    if (((Data_fields_Data)obj1).Field_name > ((Data_fields_Data)obj2).Field_name)
                    {
                        if (sortDir==SynergySortOrder.Ascending)
                        {
                            comparison.Result.result=-1;
                        }
                        else
                        {
                            comparison.Result.result=1;
                        }
                    }
                    else
                    {
                        if (sortDir==SynergySortOrder.Descending)
                        {
                            comparison.Result.result=-1;
                        }
                        else
                        {
                            comparison.Result.result=1;
                        }
                    }
                }
            }
            else if (colName == "Select_data")
            {
                if (((Data_fields_Data)obj1).Select_data == ((Data_fields_Data)obj2).Select_data)
                {
                    comparison.Result.result=0;
                }
                else
                {
                    // The values are known to differ here, so this test is true exactly when obj1
                    // is true; a true obj1 against a false obj2 gives -1 under Ascending and 1
                    // under Descending.
                    if (((Data_fields_Data)obj1).Select_data == true || ((Data_fields_Data)obj2).Select_data == false )
                    {
                        if (sortDir==SynergySortOrder.Ascending)
                        {
                            comparison.Result.result=-1;
                        }
                        else
                        {
                            comparison.Result.result=1;
                        }
                    }
                    else
                    {
                        if (sortDir==SynergySortOrder.Descending)
                        {
                            comparison.Result.result=-1;
                        }
                        else
                        {
                            comparison.Result.result=1;
                        }
                    }
                }
            }
            else
            {
                // Any other column name, including a differently cased one of the two above, is
                // handed to CustomCompareObjects.
                comparison.Result.result=CustomCompareObjects(obj1, obj2, colName, sortDir);
            }
            return comparison.Result.result;
        }
        /// <summary>
        /// Managed staging copy of the two values for the byte-array conversion; BinaryWriter and
        /// BinaryReader handle its members one by one rather than as a block.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=16)]
        private struct clsstrData_fields
        {
            public String csField_name;
            public Boolean csSelect_data;
        }
        /// <summary>
        /// Convert the current instance of the Data_fields_Data to a byte array.
        /// </summary>
        [JsonProperty]
        public Byte[] SerializableSynergyRecord
        {
            get
            {
                clsstrData_fields l_tmpSTRUCT;
                // The getter turns the trimmed name into a String with mAlphaConveter and takes
                // the flag as read from the buffer.
                l_tmpSTRUCT.csField_name = (String)mAlphaConveter.Convert((AlphaDesc)SysRoutines.f_atrim(RecordAccessor.Record.data_fields_main.field_name).ValueCopy(), null, null, null);
                l_tmpSTRUCT.csSelect_data = SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle).Buffer.data_fields_main.select_data;
                return structureToByteArray(l_tmpSTRUCT);
            }
            [param:In]set
            {
                clsstrData_fields l_tmpSTRUCT=byteArrayToStructure(value);
                // The setter writes both values straight into the buffer, bypassing the property
                // setters, so no validation or PropertyChanged follows.
                RecordAccessor.Record.data_fields_main.field_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(l_tmpSTRUCT.csField_name, null, null, null));
                SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle).Buffer.data_fields_main.select_data=l_tmpSTRUCT.csSelect_data;
            }
        }

        /// <summary>
        /// Convert structure to byte array.
        /// </summary>
        /// <param name="tmpSTRUCT">Structure data to pack into byte array.</param>
        /// <returns>Byte array that represents structure.</returns>
        private static byte[] structureToByteArray([In]clsstrData_fields tmpSTRUCT)
        {
            using (MemoryStream m = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(m))
            {
                // Each Write(string) emits a 7-bit-encoded length prefix then the UTF-8 bytes, and
                // the flag goes out as the text "True" or "False"; for name "ID" and a true flag
                // the array is 8 bytes: 2, 'I', 'D', then 4, 'T', 'r', 'u', 'e'.
                writer.Write(tmpSTRUCT.csField_name);
                writer.Write(tmpSTRUCT.csSelect_data.ToString());
                return m.ToArray();
            }
        }

        /// <summary>
        /// Convert a byte array to a synergy record.
        /// </summary>
        /// <param name="bytearray">Byte array to have structure dismantled, then allocated to properties.</param>
        /// <returns>Structure of type clsstrData_fields.</returns>
        private static clsstrData_fields byteArrayToStructure([In]byte[] bytearray)
        {
            using (MemoryStream m = new MemoryStream(bytearray))
            using (BinaryReader breader = new BinaryReader(m))
            {
                clsstrData_fields l_tmpSTRUCT;
                // Reads back in the same order as structureToByteArray wrote; Convert.ToBoolean
                // accepts "True" or "False" in any case and throws FormatException for other text,
                // and an array that ends early raises EndOfStreamException.
                l_tmpSTRUCT.csField_name = breader.ReadString();
                l_tmpSTRUCT.csSelect_data = Convert.ToBoolean(breader.ReadString());
                return l_tmpSTRUCT;
            }
        }

        /// <summary>
        /// Required override - return size of STRUCTURE in bytes.
        /// </summary>
        public override int StructureSize
        {
            get
            {
                // Matches RPSStructureSize and the 36 bytes of DataFieldsBuffer, not the 40-byte
                // storage allocation.
                return 36;
            }
        }

        private Symphony.Conductor.Commands.GenericCommand mChangeStateCommand = null;
        /// <summary>
        /// Command to change the state of the selction checkbox. Raises the FieldSelectionChanged event.
        /// </summary>
        public Symphony.Conductor.Commands.GenericCommand ChangeStateCommand
        {
            get
            {
                Data_fields_Data cls = null;
                cls=this;
                // Created on first access and reused afterwards; the delegate captures this
                // instance as cls.
                if(mChangeStateCommand  == null)
                    mChangeStateCommand = new Symphony.Conductor.Commands.GenericCommand("CHANGE",new Symphony.Conductor.Commands.GenericCommand.CommandExecutedEventHander(
                    delegate (object sender, string param)
                    {
                        // Toggles through the Select_data property, so field 2 is validated and
                        // PropertyChanged is raised before the event; handlers receive the trimmed
                        // name from Field_name and the new flag value.
                        cls.Select_data=!cls.Select_data;
                        // The handler is copied to a local before the null check, so a removal
                        // between the check and the call cannot leave a null delegate to invoke.
                        FieldSelectionChangedEventHandler handler = cls.FieldSelectionChangedEvent; if (handler != null) { handler(cls.Field_name.ToString(), cls.Select_data); }
                    }
                                                                                         ));
                return mChangeStateCommand ;
            }
        }

        public delegate void FieldSelectionChangedEventHandler(string fieldName, Boolean selected);
        private FieldSelectionChangedEventHandler FieldSelectionChangedEvent;
        /// <summary>
        /// Event handler for field selection changed
        /// </summary>
        public event FieldSelectionChangedEventHandler FieldSelectionChanged
        {
            // Synchronized on instance accessors locks on this object, so concurrent adds and
            // removes cannot lose a subscription between reading and replacing the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FieldSelectionChangedEvent = (FieldSelectionChangedEventHandler)Delegate.Combine(FieldSelectionChangedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FieldSelectionChangedEvent = (FieldSelectionChangedEventHandler)Delegate.Remove(FieldSelectionChangedEvent, value);
            }
        }
        private bool doingClearFocus = false;
        /// <summary>
        /// Lays the 36-byte raw record at offset 0; DataFieldsStorage wraps it in the 40-byte
        /// struct that is actually allocated.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size=36)]
        [SynRecordAttribute(md=-2147483648,sz=36,of=0,df=262288,nm="SymphonyDataExplorer.Model.Data_fields_Data.#1")]
        public struct DataFieldsBuffer
        {
            [FieldOffset(0)]
            public DataFieldsRaw data_fields_main;
        }
        [SynRecordAttribute(md=-2147483648,sz=36,of=0,df=262288,nm="SymphonyDataExplorer.Model.Data_fields_Data.#1")]
        public sealed partial class DataFieldsMainRecord
        {
            [SynLoadAttribute(tp=44,of=0,tn="SymphonyDataExplorer.Model.STRData_fields",ac=1)]
            public DataFieldsRecord data_fields_main;
            private IntPtr recordPointer;
            [SpecialName]
            public static void ResetStatics()
            {
            }
            public DataFieldsMainRecord(ref DataFieldsBuffer ptr)
            {
                IntPtr lv_ptr;
                lv_ptr = SysUtil2.MakePtr<DataFieldsBuffer>(ref ptr);
                // The inner DataFieldsRecord constructor binds the name descriptor and runs its
                // own InitStructure first; recordPointer is assigned next because InitStructure
                // below writes at recordPointer plus pos, which would still be zero before the
                // assignment.
                data_fields_main = new DataFieldsRecord(ref ptr.data_fields_main);
                recordPointer=lv_ptr;
                this.InitStructure(0,36,3);
            }
            public void InitStructure(int pos, int len, int flg)
            {
                SysRoutines.init(this.recordPointer+pos, SysUtil2.MakePtr<RecordInitializer>(ref DataFieldsMainRecord.InitialValues), pos, len);
            }
        }
        /// <summary>
        /// Constructing the accessor binds all descriptors onto the given storage and initialises
        /// the record, and the constructors do this once per allocated buffer.
        /// </summary>
        public sealed class DataFieldsAccessor
        {
            public DataFieldsMainRecord Record;
            public DataFieldsAccessor(ref DataFieldsStorage storage)
            {
                Record = new DataFieldsMainRecord(ref storage.Buffer);
            }
        }
        /// <summary>
        /// 40 bytes with the 36-byte buffer at offset 0; AllocateRecord and the finalizer both use
        /// 40, and all three sizes must agree.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size=40)]
        public struct DataFieldsStorage
        {
            [FieldOffset(0)]
            public DataFieldsBuffer Buffer;
        }
        /// <summary>
        /// Zero until AllocateRecord runs; the constructors test for zero so the buffer is
        /// allocated only once per object.
        /// </summary>
        public IntPtr RecordHandle;
        public DataFieldsAccessor RecordAccessor;
        private void AllocateRecord()
        {
            // Allocates 40 bytes with malloc2, then assigns a default struct through a reference
            // to zero every byte before any descriptor is bound.
            RecordHandle = SysRoutines.malloc2(40);
            SysUtil2.MakeRef<DataFieldsStorage>(RecordHandle) = default(DataFieldsStorage);
        }
        ~Data_fields_Data()
        {
            // Returns the buffer with the same 40-byte size when the garbage collector finalizes
            // the object; the descriptors in RecordAccessor point into this memory and must not be
            // used after that.
            SysRoutines.free2(RecordHandle,40);
        }
    }
}
