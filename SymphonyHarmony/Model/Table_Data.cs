/*
 * Wraps one fixed-size table-description record: six fields (three names, a boolean flag, a REST
 * name and a table spec) held in an unmanaged 808-byte buffer, with the 804-byte record at its
 * start. Each constructor allocates and zeroes the buffer, builds the Record accessor chain over
 * it, and creates the converters. It then either clears the record through InitData or loads it
 * from a record string or from another record. The typed properties read and write fields through
 * that chain and validate and notify on change, while SynergyRecord replaces the whole record at
 * once. SerializableSynergyRecord, the only JSON member, packs the fields into a length-prefixed
 * byte array and unpacks them again. The static constructor builds the field metadata that every
 * instance shares, and the finalizer frees the buffer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Symphony.Conductor;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using Symphony.Core;
using Synergex.SynergyDE;
using Newtonsoft.Json;

namespace Symphony.Harmony.Model
{
    /// <summary>
    /// With OptIn, Json.NET serializes only members marked [JsonProperty], so the JSON form of this
    /// object is SerializableSynergyRecord alone, not the individual field properties.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Table_Data : DataObjectBase
    {
        #region Internal structure definition
        /// <summary>
        /// Temporary managed carrier for the six field values, used only by
        /// SerializableSynergyRecord and the two byte-array helpers below; the field order here is
        /// the order they are written and read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 48)]
        private struct clsstrTable
        {
            public string csName;
            public string csAssemblyname;
            public string csFullyqualifiedname;
            /// <summary>
            /// Written by structureToByteArray as its ToString text and parsed back with
            /// Convert.ToBoolean, so the two helpers must change together.
            /// </summary>
            public bool csRestable;
            public string csRestablename;
            public string csTablespec;
        }
        #endregion

        /// <summary>
        /// Holds the TableRecord view used by the alpha properties, built from a ref to table_main
        /// inside the layout struct it is given.
        /// </summary>
        [SynRecord(md = -2147483648, sz = 804, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Table_Data.#1")]
        public sealed class TableRecordWrapper
        {
            [SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRTable", ac = 1)]
            public TableRecord table_main;

            public TableRecordWrapper(ref TableRecordLayout ptr)
            {
                // Built from a ref into the layout, which itself sits inside the buffer at
                // RecordPointer; the Restable property does not use this view and reads the buffer
                // directly through MakeRef.
                table_main = new TableRecord(ref ptr.table_main);
            }
        }

        /// <summary>
        /// Entry point stored in the Record field; each constructor creates one from a ref to the
        /// TableBuffer at RecordPointer, right after AllocateRecord.
        /// </summary>
        public sealed class TableRecordAccessor
        {
            public TableRecordWrapper RecordWrapper;

            public TableRecordAccessor(ref TableBuffer buffer)
            {
                RecordWrapper = new TableRecordWrapper(ref buffer.Layout);
            }
        }

        /// <summary>
        /// Explicit 804-byte layout with the record at offset 0; 804 also appears in
        /// RPSStructureSize, StructureSize and the InitBuffer call in InitData, so these must
        /// agree.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 804)]
        [SynRecord(md = -2147483648, sz = 804, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Table_Data.#1")]
        public struct TableRecordLayout
        {
            [FieldOffset(0)]
            public TableStructure table_main;
        }

        /// <summary>
        /// 808 bytes, four more than the record layout; malloc2, free2 and the InitConverters calls
        /// all pass 808, so a size change must be made in every one of them.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 808)]
        public struct TableBuffer
        {
            [FieldOffset(0)]
            public TableRecordLayout Layout;
        }

        /// <summary>
        /// Filled once by the static constructor with the PropertyInfo of
        /// SerializableSynergyRecord; GetRuntimeProperty returns null if that property is renamed,
        /// leaving a null entry here.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo;
        /// <summary>
        /// Set by InitStructureInfo from the static constructor.
        /// </summary>
        public static string RPSStructureName;
        public static int RPSStructureSize;

        /// <summary>
        /// Decides whether the SynergyRecord setter copies the incoming value into
        /// OriginalSynergyRecord: only while this is false. The default constructor ends with it
        /// false, so its first later assignment is captured; the loading constructors leave it
        /// true, and the setter itself sets it true after any assignment.
        /// </summary>
        private bool mDoneSynergyRecordValue;

        private SynergyDecimalDateConverter mDateConveter;
        /// <summary>
        /// The only converter this class calls: it turns AlphaDesc fields into strings and back for
        /// SerializableSynergyRecord.
        /// </summary>
        private SynergyAlphaConverter mAlphaConveter;
        private SynergyDecimalConverter mDecimalConveter;
        private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
        private SynergyIntConverter mIntegerConveter;
        private SynergyAlphaYNConverter mAlphaYNConveter;

        /// <summary>
        /// Static metadata shared by every instance: configureFieldInfo and setFieldNames hand the
        /// same list and dictionary objects to each object, so a change made to them through one
        /// instance is seen by all.
        /// </summary>
        private static List<BaseFieldInformation> mStaticFieldList;
        private static Dictionary<string, int> mStaticFieldDictionary;
        private static List<string> mStaticFieldNameList;
        private static List<string> mStaticFieldHeadingList;

        /// <summary>
        /// Address of this instance's 808-byte unmanaged block from malloc2; it is zero on a new
        /// object, so each constructor allocates, and the finalizer releases it.
        /// </summary>
        public IntPtr RecordPointer;
        public TableRecordAccessor Record;

        /// <summary>
        /// The arguments are not read; the method only assigns the structure name and the 804-byte
        /// size.
        /// </summary>
        public static void InitStructureInfo(int pos, int len, int flg)
        {
            RPSStructureName = "TABLE";
            RPSStructureSize = 804;
        }

        /// <summary>
        /// Runs once before first use and fills the shared metadata that instances later point to
        /// in configureFieldInfo and setFieldNames.
        /// </summary>
        static Table_Data()
        {
            InitStructureInfo(0, 56, 3);

            // Reflection lookup by name; this string must match the property declared further
            // down.
            SynergyMemberInfo = new List<MemberInfo>() { typeof(Table_Data).GetRuntimeProperty("SerializableSynergyRecord") };

            mStaticFieldList = new List<BaseFieldInformation>();
            mStaticFieldDictionary = new Dictionary<string, int>();
            mStaticFieldNameList = new List<string>();
            mStaticFieldHeadingList = new List<string>();

            // Read as start and length, the pairs 1/100, 101/100, 201/200, 401/4, 405/200 and
            // 605/200 tile positions 1 to 804 with no gap or overlap, matching the 804-byte
            // record; changing one field's size shifts every start after it.
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NAME", "Name", "", "", "",
                "NAME", 1, 100, 0, 0, 0, 0, "ALPHA", false, 0.0m, 0.0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "ASSEMBLYNAME", "Assemblyname", "", "", "",
                "ASSEMBLYNAME", 101, 100, 0, 0, 0, 0, "ALPHA", false, 0.0m, 0.0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "FULLYQUALIFIEDNAME", "Fullyqualifiedname", "", "", "",
                "FULLYQUALIFIEDNAME", 201, 200, 0, 0, 0, 0, "ALPHA", false, 0.0m, 0.0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "RESTABLE", "Restable", "", "", "",
                "RESTABLE", 401, 4, 0, 0, 0, 0, "BOOLEAN", false, 0.0m, 0.0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "RESTABLENAME", "Restablename", "", "", "",
                "RESTABLENAME", 405, 200, 0, 0, 0, 0, "ALPHA", false, 0.0m, 0.0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "TABLESPEC", "Tablespec", "", "", "",
                "TABLESPEC", 605, 200, 0, 0, 0, 0, "ALPHA", false, 0.0m, 0.0m);

            // Names and headings are added as parallel lists in the same order as the field
            // numbers 1 to 6 passed to ValidateEnteredData and the state getters, so index i of
            // each list describes field i+1.
            mStaticFieldNameList.Add("Name");
            mStaticFieldHeadingList.Add("Table name");
            mStaticFieldNameList.Add("Assemblyname");
            mStaticFieldHeadingList.Add("Assembly name");
            mStaticFieldNameList.Add("Fullyqualifiedname");
            mStaticFieldHeadingList.Add("Fully qualified name");
            mStaticFieldNameList.Add("Restable");
            mStaticFieldHeadingList.Add("RESTable?");
            mStaticFieldNameList.Add("Restablename");
            mStaticFieldHeadingList.Add("REST api name");
            mStaticFieldNameList.Add("Tablespec");
            mStaticFieldHeadingList.Add("Full table name");

        }

        /// <summary>
        /// The arguments are not read; each instance gets its own converter objects. Every
        /// constructor calls this inside its allocation branch, and SerializableSynergyRecord needs
        /// mAlphaConveter set before it runs.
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

        /// <summary>
        /// Builds an empty, new record: allocate and zero the buffer, wire Record, share metadata,
        /// then clear the record through InitData before resetting mDoneSynergyRecordValue.
        /// </summary>
        public Table_Data()
        {
            // RecordPointer is still zero on a freshly created object, so this branch always runs
            // in practice.
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                // MakeRef yields a ref to the TableBuffer at the address (AllocateRecord assigns
                // through it), so the accessor chain is built over the unmanaged block rather than
                // a managed copy.
                Record = new TableRecordAccessor(ref SysUtil2.MakeRef<TableBuffer>(RecordPointer));
                InitConverters(0, 808, 3);
            }
            // Held true while the object is set up; set to false only at the end of this
            // constructor so that the first SynergyRecord assignment after construction becomes
            // OriginalSynergyRecord.
            mDoneSynergyRecordValue = true;
            // Must be false, or every later clearFocus call would do nothing and focus flags would
            // stop clearing one another.
            doingClearFocus = false;
            configureFieldInfo();
            setFieldNames();
            InitData();
            mDoneSynergyRecordValue = false;
            extendedConstructor();
        }

        /// <summary>
        /// Loads an existing record from its string form: InitData is skipped and mIsNew is set
        /// false, and the whole string is stored over the zeroed buffer.
        /// </summary>
        public Table_Data(
            string synRec
        )
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new TableRecordAccessor(ref SysUtil2.MakeRef<TableBuffer>(RecordPointer));
                InitConverters(0, 808, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew=false;
            configureFieldInfo();
            setFieldNames();
            // Stored only after configureFieldInfo and setFieldNames, so the metadata is in place
            // before the record has content.
            Record.RecordWrapper.table_main.FullRecord.Store(synRec);
            extendedConstructor();
        }

        /// <summary>
        /// Same as the string constructor, but copies the record from the wrapper of the given
        /// couple with Assign.
        /// </summary>
        public Table_Data(
            [SynLoad(tp=44, tn="Symphony.Harmony.Model.STRTable")] Gen_Couple<TableStructure,TableRecord> synRec
        )
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new TableRecordAccessor(ref SysUtil2.MakeRef<TableBuffer>(RecordPointer));
                InitConverters(0, 808, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew=false;
            configureFieldInfo();
            setFieldNames();
            Record.RecordWrapper.table_main.Assign(synRec.wrapper);
            extendedConstructor();
        }

        /// <summary>
        /// Same as the string loader, but sets ObjectRaisesPropertyChanged from notifyUI before the
        /// record is loaded.
        /// </summary>
        public Table_Data(
            string synRec,
            DataObjectNotificationState notifyUI
        )
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new TableRecordAccessor(ref SysUtil2.MakeRef<TableBuffer>(RecordPointer));
                InitConverters(0, 808, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged=notifyUI;
            mIsNew=false;
            configureFieldInfo();
            setFieldNames();
            Record.RecordWrapper.table_main.FullRecord.Store(synRec);
            extendedConstructor();
        }

        /// <summary>
        /// Same as the couple loader, but sets ObjectRaisesPropertyChanged from notifyUI before the
        /// record is copied.
        /// </summary>
        public Table_Data(
            [SynLoad(tp=44, tn="Symphony.Harmony.Model.STRTable")] Gen_Couple<TableStructure,TableRecord> synRec,
            DataObjectNotificationState notifyUI
        )
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Record = new TableRecordAccessor(ref SysUtil2.MakeRef<TableBuffer>(RecordPointer));
                InitConverters(0, 808, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged=notifyUI;
            mIsNew=false;
            configureFieldInfo();
            setFieldNames();
            Record.RecordWrapper.table_main.Assign(synRec.wrapper);
            extendedConstructor();
        }

        /// <summary>
        /// Points the instance's field array and dictionary at the shared static ones rather than
        /// copying them.
        /// </summary>
        private void configureFieldInfo()
        {
            mfieldArray = mStaticFieldList;
            mfieldDictionary = mStaticFieldDictionary;
        }

        /// <summary>
        /// Same sharing as configureFieldInfo, for the field names and their display headings.
        /// </summary>
        private void setFieldNames()
        {
            mFieldNames = mStaticFieldNameList;
            mFieldHeadings = mStaticFieldHeadingList;
        }

        /// <summary>
        /// Each alpha property below follows the same pattern: the getter returns the buffer field
        /// passed through f_atrim and ValueCopy, and the setter acts only when the value differs.
        /// </summary>
        [SynLoad(tp=1)]
        public AlphaDesc Name
        {
            [SynLoad(tp=1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(Record.RecordWrapper.table_main.str_name).ValueCopy(); }

            [param: SynLoad(tp=1)]
            set
            {
                // Unchanged values are ignored, so assigning the same text triggers neither
                // validation nor a change notification.
                if (AlphaDesc.op_NES(Record.RecordWrapper.table_main.str_name, value))
                {
                    Record.RecordWrapper.table_main.str_name.Store(value);
                    // Field number 1 is this field's position in the static lists; each property
                    // passes its own number, 1 to 6.
                    ValidateEnteredData(1);
                    RaisePropertyChanged("Name");
                }
            }
        }

        [SynLoad(tp=1)]
        public AlphaDesc Assemblyname
        {
            [SynLoad(tp=1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(Record.RecordWrapper.table_main.str_assemblyname).ValueCopy(); }

            [param: SynLoad(tp=1)]
            set
            {
                if (AlphaDesc.op_NES(Record.RecordWrapper.table_main.str_assemblyname, value))
                {
                    Record.RecordWrapper.table_main.str_assemblyname.Store(value);
                    ValidateEnteredData(2);
                    RaisePropertyChanged("Assemblyname");
                }
            }
        }

        [SynLoad(tp=1)]
        public AlphaDesc Fullyqualifiedname
        {
            [SynLoad(tp=1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(Record.RecordWrapper.table_main.str_fullyqualifiedname).ValueCopy(); }

            [param: SynLoad(tp=1)]
            set
            {
                if (AlphaDesc.op_NES(Record.RecordWrapper.table_main.str_fullyqualifiedname, value))
                {
                    Record.RecordWrapper.table_main.str_fullyqualifiedname.Store(value);
                    ValidateEnteredData(3);
                    RaisePropertyChanged("Fullyqualifiedname");
                }
            }
        }

        /// <summary>
        /// Unlike the alpha properties, this reads and writes str_restable directly in the buffer
        /// through MakeRef rather than through the Record view, and it carries no SynLoad
        /// attributes.
        /// </summary>
        public bool Restable
        {
            get { return SysUtil2.MakeRef<TableBuffer>(RecordPointer).Layout.table_main.str_restable; }
            set
            {
                if (SysUtil2.MakeRef<TableBuffer>(RecordPointer).Layout.table_main.str_restable!=value)
                {
                    SysUtil2.MakeRef<TableBuffer>(RecordPointer).Layout.table_main.str_restable=value;
                    ValidateEnteredData(4);
                    RaisePropertyChanged("Restable");
                }
            }
        }

        [SynLoad(tp=1)]
        public AlphaDesc Restablename
        {
            [SynLoad(tp=1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(Record.RecordWrapper.table_main.str_restablename).ValueCopy(); }

            [param: SynLoad(tp=1)]
            set
            {
                if (AlphaDesc.op_NES(Record.RecordWrapper.table_main.str_restablename, value))
                {
                    Record.RecordWrapper.table_main.str_restablename.Store(value);
                    ValidateEnteredData(5);
                    RaisePropertyChanged("Restablename");
                }
            }
        }

        [SynLoad(tp=1)]
        public AlphaDesc Tablespec
        {
            [SynLoad(tp=1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(Record.RecordWrapper.table_main.str_tablespec).ValueCopy(); }

            [param: SynLoad(tp=1)]
            set
            {
                if (AlphaDesc.op_NES(Record.RecordWrapper.table_main.str_tablespec, value))
                {
                    Record.RecordWrapper.table_main.str_tablespec.Store(value);
                    ValidateEnteredData(6);
                    RaisePropertyChanged("Tablespec");
                }
            }
        }


        /// <summary>
        /// Whole-record access as one string: the getter returns the full 804-byte record, and the
        /// setter overwrites it in one Store.
        /// </summary>
        public override string SynergyRecord
        {
            get
            {
                return Record.RecordWrapper.table_main.FullRecord.ToString();
            }
            set
            {
                // The original is captured only on the first assignment after the default
                // constructor; after that the flag stays true for the life of the object.
                if (!mDoneSynergyRecordValue)
                {
                    OriginalSynergyRecord = value;
                }
                mDoneSynergyRecordValue=true;
                // setUsed runs before the new data is stored.
                setUsed();
                Record.RecordWrapper.table_main.FullRecord.Store(value);

                // Each field is marked valid and then rechecked only when mValidateSynergyData is
                // set, so with validation off, errors from an earlier record are cleared without
                // any recheck.
                SetFieldValid("Name");
                if (mValidateSynergyData) { ValidateEnteredData(1); };
                SetFieldValid("Assemblyname");
                if (mValidateSynergyData) { ValidateEnteredData(2); };
                SetFieldValid("Fullyqualifiedname");
                if (mValidateSynergyData) { ValidateEnteredData(3); };
                SetFieldValid("Restable");
                if (mValidateSynergyData) { ValidateEnteredData(4); };
                SetFieldValid("Restablename");
                if (mValidateSynergyData) { ValidateEnteredData(5); };
                SetFieldValid("Tablespec");
                if (mValidateSynergyData) { ValidateEnteredData(6); };
                // Passes a null name instead of naming the six fields one by one, then signals the
                // record change.
                RaisePropertyChanged(null);
                RaiseSynergyRecordChanged();
            }
        }


        /// <summary>
        /// Clears all 804 record bytes through InitBuffer, notifies with a null name, then runs the
        /// base class's own reset.
        /// </summary>
        public override void InitData()
        {
            Record.RecordWrapper.table_main.InitBuffer(0, 804, 3);
            RaisePropertyChanged(null);
            base.InitData();
        }

        /// <summary>
        /// Validates every field in field-number order and notifies each by its property name, so
        /// bindings pick up the resulting error state.
        /// </summary>
        public override void InitialValidateData()
        {
            ValidateEnteredData(1);
            RaisePropertyChanged("Name");
            ValidateEnteredData(2);
            RaisePropertyChanged("Assemblyname");
            ValidateEnteredData(3);
            RaisePropertyChanged("Fullyqualifiedname");
            ValidateEnteredData(4);
            RaisePropertyChanged("Restable");
            ValidateEnteredData(5);
            RaisePropertyChanged("Restablename");
            ValidateEnteredData(6);
            RaisePropertyChanged("Tablespec");
        }

        /// <summary>
        /// Expects the upper-case metadata names, such as "NAME", not the property names; "Name"
        /// falls through to 0, as does any unknown or null name.
        /// </summary>
        public override void SetFieldFocusFlag(string fieldName)
        {
            if (fieldName=="NAME")
            {
                mCurrentField=1;
            }
            else if (fieldName=="ASSEMBLYNAME")
            {
                mCurrentField=2;
            }
            else if (fieldName=="FULLYQUALIFIEDNAME")
            {
                mCurrentField=3;
            }
            else if (fieldName=="RESTABLE")
            {
                mCurrentField=4;
            }
            else if (fieldName=="RESTABLENAME")
            {
                mCurrentField=5;
            }
            else if (fieldName=="TABLESPEC")
            {
                mCurrentField=6;
            }
            else
            {
                mCurrentField=0;
            }
            // CurrentFieldInfo depends on mCurrentField, so it is re-announced whenever the focus
            // flag changes.
            RaisePropertyChanged("CurrentFieldInfo");
        }

        public string CurrentFieldInfo
        {
            get
            {
                switch(mCurrentField)
                {
                    case 1:
                        return "";

                    case 2:
                        return "";

                    case 3:
                        return "";

                    case 4:
                        return "";

                    case 5:
                        return "";

                    case 6:
                        return "";

                }
                return "";
            }
        }

        /// <summary>
        /// The enabled and read-only properties keep no state of their own; they go to the base
        /// class by field number and notify through RaiseNonRPSPropertyChanged, since they are not
        /// record fields.
        /// </summary>
        public Boolean NameIsEnabled
        {
            get { return GetFieldEnabledState(1); }
            set
            {
                SetFieldEnabledState(1,value);
                RaiseNonRPSPropertyChanged("NameIsEnabled");
            }
        }

        public Boolean AssemblynameIsEnabled
        {
            get { return GetFieldEnabledState(2); }
            set
            {
                SetFieldEnabledState(2,value);
                RaiseNonRPSPropertyChanged("AssemblynameIsEnabled");
            }
        }

        public Boolean FullyqualifiednameIsEnabled
        {
            get { return GetFieldEnabledState(3); }
            set
            {
                SetFieldEnabledState(3,value);
                RaiseNonRPSPropertyChanged("FullyqualifiednameIsEnabled");
            }
        }

        public Boolean RestableIsEnabled
        {
            get { return GetFieldEnabledState(4); }
            set
            {
                SetFieldEnabledState(4,value);
                RaiseNonRPSPropertyChanged("RestableIsEnabled");
            }
        }

        public Boolean RestablenameIsEnabled
        {
            get { return GetFieldEnabledState(5); }
            set
            {
                SetFieldEnabledState(5,value);
                RaiseNonRPSPropertyChanged("RestablenameIsEnabled");
            }
        }

        public Boolean TablespecIsEnabled
        {
            get { return GetFieldEnabledState(6); }
            set
            {
                SetFieldEnabledState(6,value);
                RaiseNonRPSPropertyChanged("TablespecIsEnabled");
            }
        }

        /// <summary>
        /// Backing flag for NameIsFocused; the other five focus flags work the same way.
        /// </summary>
        private Boolean mNameIsFocused;

        public Boolean NameIsFocused
        {
            get { return mNameIsFocused; }
            set
            {
                // Clears every focus flag before setting this one, so after any focus setter at
                // most one flag is true; assigning false clears them all.
                clearFocus();
                mNameIsFocused=value;
                RaiseNonRPSPropertyChanged("NameIsFocused");
            }
        }

        private Boolean mAssemblynameIsFocused;

        public Boolean AssemblynameIsFocused
        {
            get { return mAssemblynameIsFocused; }
            set
            {
                clearFocus();
                mAssemblynameIsFocused=value;
                RaiseNonRPSPropertyChanged("AssemblynameIsFocused");
            }
        }

        private Boolean mFullyqualifiednameIsFocused;

        public Boolean FullyqualifiednameIsFocused
        {
            get { return mFullyqualifiednameIsFocused; }
            set
            {
                clearFocus();
                mFullyqualifiednameIsFocused=value;
                RaiseNonRPSPropertyChanged("FullyqualifiednameIsFocused");
            }
        }

        private Boolean mRestableIsFocused;

        public Boolean RestableIsFocused
        {
            get { return mRestableIsFocused; }
            set
            {
                clearFocus();
                mRestableIsFocused=value;
                RaiseNonRPSPropertyChanged("RestableIsFocused");
            }
        }

        private Boolean mRestablenameIsFocused;

        public Boolean RestablenameIsFocused
        {
            get { return mRestablenameIsFocused; }
            set
            {
                clearFocus();
                mRestablenameIsFocused=value;
                RaiseNonRPSPropertyChanged("RestablenameIsFocused");
            }
        }

        private Boolean mTablespecIsFocused;

        public Boolean TablespecIsFocused
        {
            get { return mTablespecIsFocused; }
            set
            {
                clearFocus();
                mTablespecIsFocused=value;
                RaiseNonRPSPropertyChanged("TablespecIsFocused");
            }
        }

        public Boolean NameIsReadOnly
        {
            get { return GetFieldReadOnlyState(1); }
            set
            {
                SetFieldReadOnlyState(1,value);
                RaiseNonRPSPropertyChanged("NameIsReadOnly");
            }
        }

        public Boolean AssemblynameIsReadOnly
        {
            get { return GetFieldReadOnlyState(2); }
            set
            {
                SetFieldReadOnlyState(2,value);
                RaiseNonRPSPropertyChanged("AssemblynameIsReadOnly");
            }
        }

        public Boolean FullyqualifiednameIsReadOnly
        {
            get { return GetFieldReadOnlyState(3); }
            set
            {
                SetFieldReadOnlyState(3,value);
                RaiseNonRPSPropertyChanged("FullyqualifiednameIsReadOnly");
            }
        }

        public Boolean RestableIsReadOnly
        {
            get { return GetFieldReadOnlyState(4); }
            set
            {
                SetFieldReadOnlyState(4,value);
                RaiseNonRPSPropertyChanged("RestableIsReadOnly");
            }
        }

        public Boolean RestablenameIsReadOnly
        {
            get { return GetFieldReadOnlyState(5); }
            set
            {
                SetFieldReadOnlyState(5,value);
                RaiseNonRPSPropertyChanged("RestablenameIsReadOnly");
            }
        }

        public Boolean TablespecIsReadOnly
        {
            get { return GetFieldReadOnlyState(6); }
            set
            {
                SetFieldReadOnlyState(6,value);
                RaiseNonRPSPropertyChanged("TablespecIsReadOnly");
            }
        }

        private Boolean doingClearFocus;

        /// <summary>
        /// Each nested setter below calls clearFocus again; doingClearFocus turns those inner calls
        /// into no-ops, so setting one flag clears the others without recursing.
        /// </summary>
        private void clearFocus()
        {
            if (!doingClearFocus)
            {
                doingClearFocus=true;
                if (NameIsFocused)
                {
                    NameIsFocused=false;
                }
                if (AssemblynameIsFocused)
                {
                    AssemblynameIsFocused=false;
                }
                if (FullyqualifiednameIsFocused)
                {
                    FullyqualifiednameIsFocused=false;
                }
                if (RestableIsFocused)
                {
                    RestableIsFocused=false;
                }
                if (RestablenameIsFocused)
                {
                    RestablenameIsFocused=false;
                }
                if (TablespecIsFocused)
                {
                    TablespecIsFocused=false;
                }
                doingClearFocus=false;
            }
        }

        /// <summary>
        /// Records the error text for the named field, then notifies using that same name, so
        /// fldName should be the property name that bindings listen for.
        /// </summary>
        public void FieldErrorDetails(string fldName, string errorText)
        {
            setErrorDetails(fldName, errorText);
            RaisePropertyChanged(fldName);
        }

        public void FieldValidDetails(string fldName)
        {
            SetFieldValid(fldName);
            RaisePropertyChanged(fldName);
        }

        /// <summary>
        /// Sorts by a column given as a property name such as "Name". Equal values give 0. A
        /// greater obj1 gives -1 for Ascending and 1 for Descending; a smaller obj1 gives 1 for
        /// Ascending and -1 for Descending. Both objects are cast to Table_Data, so any other type
        /// throws InvalidCastException.
        /// </summary>
        public override int CompareObjects(object obj1, object obj2, string colName, SynergySortOrder sortDir)
        {
            int cmp;
            if (colName == "Name")
            {
                if (((Table_Data)obj1).Name == ((Table_Data)obj2).Name)
                {
                    cmp = 0;
                }
                else if (((Table_Data)obj1).Name > ((Table_Data)obj2).Name)
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else if (colName == "Assemblyname")
            {
                if (((Table_Data)obj1).Assemblyname == ((Table_Data)obj2).Assemblyname)
                {
                    cmp = 0;
                }
                else if (((Table_Data)obj1).Assemblyname > ((Table_Data)obj2).Assemblyname)
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else if (colName == "Fullyqualifiedname")
            {
                if (((Table_Data)obj1).Fullyqualifiedname == ((Table_Data)obj2).Fullyqualifiedname)
                {
                    cmp = 0;
                }
                else if (((Table_Data)obj1).Fullyqualifiedname > ((Table_Data)obj2).Fullyqualifiedname)
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else if (colName == "Restable")
            {
                // A bool has no ordering operator, so each side is mapped to 1 or 0 first, and
                // true counts as the greater value.
                if (((Table_Data)obj1).Restable == ((Table_Data)obj2).Restable)
                {
                    cmp = 0;
                }
                else if ((((Table_Data)obj1).Restable ? 1 : 0) > (((Table_Data)obj2).Restable ? 1 : 0))
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else if (colName == "Restablename")
            {
                if (((Table_Data)obj1).Restablename == ((Table_Data)obj2).Restablename)
                {
                    cmp = 0;
                }
                else if (((Table_Data)obj1).Restablename > ((Table_Data)obj2).Restablename)
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else if (colName == "Tablespec")
            {
                if (((Table_Data)obj1).Tablespec == ((Table_Data)obj2).Tablespec)
                {
                    cmp = 0;
                }
                else if (((Table_Data)obj1).Tablespec > ((Table_Data)obj2).Tablespec)
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        cmp = -1;
                    }
                    else
                    {
                        cmp = 1;
                    }
                }
            }
            else
            {
                // A column name not listed above, including an upper-case metadata name, is passed
                // on to CustomCompareObjects.
                cmp = CustomCompareObjects(obj1, obj2, colName, sortDir);
            }
            return cmp;
        }
        /// <summary>
        /// JSON form of the record: the getter copies the six fields out as strings and a bool and
        /// packs them, and the setter unpacks and stores them in the same order.
        /// </summary>
        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get
            {
                // Every field is assigned below before use, which the compiler needs for this
                // uninitialized local struct.
                clsstrTable tmpSTRUCT;

                tmpSTRUCT.csName = (string)mAlphaConveter.Convert(Record.RecordWrapper.table_main.str_name.ValueCopy(), null, null, null);
                tmpSTRUCT.csAssemblyname = (string)mAlphaConveter.Convert(Record.RecordWrapper.table_main.str_assemblyname.ValueCopy(), null, null, null);
                tmpSTRUCT.csFullyqualifiedname = (string)mAlphaConveter.Convert(Record.RecordWrapper.table_main.str_fullyqualifiedname.ValueCopy(), null, null, null);
                tmpSTRUCT.csRestable = SysUtil2.MakeRef<TableBuffer>(RecordPointer).Layout.table_main.str_restable;
                tmpSTRUCT.csRestablename = (string)mAlphaConveter.Convert(Record.RecordWrapper.table_main.str_restablename.ValueCopy(), null, null, null);
                tmpSTRUCT.csTablespec = (string)mAlphaConveter.Convert(Record.RecordWrapper.table_main.str_tablespec.ValueCopy(), null, null, null);
                return structureToByteArray(tmpSTRUCT);
            }
            set
            {
                // Writes straight into the buffer and bypasses the property setters, so this path
                // runs no validation, raises no change notifications and does not touch
                // OriginalSynergyRecord.
                clsstrTable tmpSTRUCT = byteArrayToStructure(value);

                Record.RecordWrapper.table_main.str_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csName, null, null, null));
                Record.RecordWrapper.table_main.str_assemblyname.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csAssemblyname, null, null, null));
                Record.RecordWrapper.table_main.str_fullyqualifiedname.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csFullyqualifiedname, null, null, null));
                SysUtil2.MakeRef<TableBuffer>(RecordPointer).Layout.table_main.str_restable = tmpSTRUCT.csRestable;
                Record.RecordWrapper.table_main.str_restablename.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csRestablename, null, null, null));
                Record.RecordWrapper.table_main.str_tablespec.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csTablespec, null, null, null));
            }
        }


        /// <summary>
        /// Each string is written with BinaryWriter's length prefix, and the bool is written as its
        /// text form. A null string from the converter would make Write throw
        /// ArgumentNullException.
        /// </summary>
        static byte[] structureToByteArray(clsstrTable tmpSTRUCT)
        {
            BinaryWriter bw = null;
            MemoryStream ms = new MemoryStream();

            try
            {
                bw = new BinaryWriter(ms);
                bw.Write(tmpSTRUCT.csName);
                bw.Write(tmpSTRUCT.csAssemblyname);
                bw.Write(tmpSTRUCT.csFullyqualifiedname);
                bw.Write(tmpSTRUCT.csRestable.ToString());
                bw.Write(tmpSTRUCT.csRestablename);
                bw.Write(tmpSTRUCT.csTablespec);
            }
            finally
            {
                // Disposing the writer also closes the MemoryStream, but MemoryStream.ToArray
                // still returns its contents after it is closed.
                if (bw != null)
                    bw.Dispose();
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the strings in the order structureToByteArray wrote them; an array that is too
        /// short throws EndOfStreamException.
        /// </summary>
        static clsstrTable byteArrayToStructure(byte[] bytearray)
        {
            BinaryReader br = null;
            clsstrTable objData;
            MemoryStream ms = new MemoryStream(bytearray);
            try
            {
                br = new BinaryReader(ms);
                objData.csName = br.ReadString();
                objData.csAssemblyname = br.ReadString();
                objData.csFullyqualifiedname = br.ReadString();
                // Convert.ToBoolean accepts "True" or "False" in any letter case; any other text
                // throws FormatException.
                objData.csRestable = Convert.ToBoolean(br.ReadString());
                objData.csRestablename = br.ReadString();
                objData.csTablespec = br.ReadString();
            }
            finally
            {
                if (br != null)
                    br.Dispose();
            }
            return objData;

        }


        /// <summary>
        /// Reports the 804-byte record size, not the 808-byte buffer.
        /// </summary>
        public override int StructureSize
        {
            get { return 804; }
        }

        /// <summary>
        /// Allocates the 808-byte block and sets all of it to zero through the ref from MakeRef, so
        /// the record starts in a known state before InitData or a Store.
        /// </summary>
        private void AllocateRecord()
        {
            RecordPointer = SysRoutines.malloc2(808);
            SysUtil2.MakeRef<TableBuffer>(RecordPointer) = default(TableBuffer);
        }

        /// <summary>
        /// Frees the block with the same 808 size it was allocated with; the memory stays allocated
        /// until the garbage collector finalizes the object.
        /// </summary>
        ~Table_Data()
        {
            SysRoutines.free2(RecordPointer, 808);
        }
    }
}
