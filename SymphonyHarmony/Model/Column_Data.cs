/*
 * Wraps one 204-byte COLUMN record, held in a 208-byte unmanaged buffer, as a bindable data object
 * with three fields: a 100-character name, a 100-character type and a boolean read-only flag. When
 * no pointer is set yet, each constructor allocates and zeroes the buffer and builds a view over
 * it. It then points the instance's field tables at lists that every instance shares, and either
 * initializes the record or loads it from a record string or a structure wrapper. Property setters
 * write into the buffer, validate by field number (1 name, 2 type, 3 readonly) and raise change
 * notifications, while the SynergyRecord setter replaces the whole record at once. The record also
 * packs to and from a length-prefixed byte array for JSON, and the finalizer releases the buffer.
 */
using Symphony.Conductor.Converters;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using Symphony.Harmony.Model;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    /// <summary>
    /// With OptIn, Newtonsoft serializes only members marked [JsonProperty], which here is
    /// SerializableSynergyRecord alone, so the record reaches JSON only as that byte array
    /// (Newtonsoft writes byte arrays as base64 strings).
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Column_Data
        : DataObjectBase
    {
        /// <summary>                                                                                                                         
        /// Serialization string specification                                                                                                
        /// </summary>                                                                                                                        
        public static List<MemberInfo> SynergyMemberInfo = new List<MemberInfo> { typeof(Column_Data).GetRuntimeProperty("SerializableSynergyRecord") };
        /// <summary>                                                                                                                         
        /// Name of the RPS structure                                                                                                         
        /// </summary>                                                                                                                        
        public static string RPSStructureName = "COLUMN";

        /// <summary>                                                                                                                         
        /// Size of the string in bytes                                                                                                       
        /// </summary>                                                                                                                        
        public static int RPSStructureSize = 204;

        /// <summary>                                                                                                                         
        /// Flag used to track when the SynergyRecordValue setter has completed                                                               
        /// </summary>                                                                                                                        
        private bool mDoneSynergyRecordValue = false;

        /// <summary>                                                                                                                         
        /// Synergy decimal date converter converts a Gregorian decimal date to a normal .NET date and time                                   
        /// </summary>                                                                                                                        
        private SynergyDecimalDateConverter mDateConveter = new SynergyDecimalDateConverter();
        /// <summary>                                                                                                                         
        /// Synergy alpha converter trims and converts an alpha to a C# string                                                                
        /// </summary>                                                                                                                        
        private SynergyAlphaConverter mAlphaConveter = new SynergyAlphaConverter();
        /// <summary>                                                                                                                         
        /// Synergy decimal converter converts a decimal value to a simple value                                                              
        /// </summary>                                                                                                                        
        private SynergyDecimalConverter mDecimalConveter = new SynergyDecimalConverter();
        /// <summary>                                                                                                                         
        /// Synergy Implied decimal converter converts a decimal value to an integer value                                                    
        /// </summary>                                                                                                                        
        private SynergyImpliedDecimalConverter mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
        /// <summary>                                                                                                                         
        /// Synergy int converter converts a integer value to an integer value                                                                
        /// </summary>                                                                                                                        
        private SynergyIntConverter mIntegerConveter = new SynergyIntConverter();
        /// <summary>                                                                                                                         
        /// Synergy alpha Y/N converter converts a possible Y or N in an alpha to a boolean value                                                 
        /// </summary>                                                                                                                        
        private SynergyAlphaYNConverter mAlphaYNConveter = new SynergyAlphaYNConverter();

        /// <summary>
        /// Field-information list and name-to-index dictionary, filled once by the static
        /// constructor. configureFieldInfo hands every instance these same objects by reference, so
        /// any change to them changes the field metadata of all instances.
        /// </summary>
        private static List<BaseFieldInformation> mStaticFieldList = new List<BaseFieldInformation>();
        private static Dictionary<string, int> mStaticFieldDictionary = new Dictionary<string, int>();

        /// <summary>
        /// Property names and UI headings kept in matching order, so entry i of one list pairs with
        /// entry i of the other; setFieldNames shares both with every instance by reference.
        /// </summary>
        private static List<string> mStaticFieldNameList = new List<string>();
        private static List<string> mStaticFieldHeadingList = new List<string>();

        /// <summary>
        /// Backing flags for the three IsFocused properties. Setting any of these through its
        /// property first clears the other two, so the properties never leave more than one flag
        /// set.
        /// </summary>
        private bool mNameIsFocused = false;
        private bool mTypeIsFocused = false;
        private bool mReadonlyIsFocused = false;

        /// <summary>
        /// Pointer to the unmanaged record buffer
        /// </summary>
        public IntPtr RecordPointer;

        /// <summary>
        /// Managed view over the record buffer
        /// </summary>
        public ColumnRecordHandle RecordHandle;

        #region STATIC CONSTRUCTOR
        /// <summary>
        /// Registers the three fields in record order, and their start positions and lengths tile
        /// the 204-byte record: NAME starts at 1 with length 100, TYPE at 101 (1 + 100) with length
        /// 100, and READONLY at 201 (101 + 100) with length 4, ending at byte 204.
        /// </summary>
        static Column_Data()
        {
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NAME", "Name", "", "", "", "NAME", 1, 100, 0, 0, 0, 0, "ALPHA", false, 0m, 0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "TYPE", "Type", "", "", "", "TYPE", 101, 100, 0, 0, 0, 0, "ALPHA", false, 0m, 0m);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "READONLY", "Readonly", "", "", "", "READONLY", 201, 4, 0, 0, 0, 0, "BOOLEAN", false, 0m, 0m);

            // These lists hold the property names that bindings use ("Name", "Type", "Readonly"),
            // unlike the upper-case keys registered above, which are the ones SetFieldFocusFlag
            // matches.
            mStaticFieldNameList.Add("Name");
            mStaticFieldHeadingList.Add("Column nmae");

            mStaticFieldNameList.Add("Type");
            mStaticFieldHeadingList.Add("Type");

            mStaticFieldNameList.Add("Readonly");
            mStaticFieldHeadingList.Add("READONLY");

        }
        #endregion


        /// <summary>                                                                                                                         
        /// Constructor                                                                                                                       
        /// </summary>                                                                                                                        
        public Column_Data()
        {
            // The buffer is created only when no pointer is set yet. The handle is built over that
            // same memory, so RecordHandle.Record and the Readonly property's direct buffer access
            // read and write the same bytes.
            if (RecordPointer == IntPtr.Zero)
            {
                prepareRecord();
                RecordHandle = new ColumnRecordHandle(ref SysUtil2.MakeRef<ColumnBuffer>(RecordPointer));
            }

            // The flag is true while InitData runs, so a SynergyRecord assignment made during
            // initialization is not kept as OriginalSynergyRecord. Resetting it to false
            // afterwards lets the first later assignment be captured as the original.
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;

            // The field tables and names are attached before InitData, so they are in place before
            // the record is initialized or any numbered field is validated.
            configureFieldInfo();
            setFieldNames();

            InitData();

            mDoneSynergyRecordValue = false;
            extendedConstructor();
        }

        /// <summary>
        /// Loads an existing record from its string form. mIsNew is cleared and InitData is
        /// skipped, so the stored string alone sets the fields. mDoneSynergyRecordValue stays true
        /// afterwards, so unlike the default constructor, a later SynergyRecord assignment does not
        /// become OriginalSynergyRecord.
        /// </summary>
        public Column_Data([In] string synRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                prepareRecord();
                RecordHandle = new ColumnRecordHandle(ref SysUtil2.MakeRef<ColumnBuffer>(RecordPointer));
            }

            mDoneSynergyRecordValue = true;
            doingClearFocus = false;

            mIsNew = false;

            configureFieldInfo();
            setFieldNames();

            // Stores the string directly into the record descriptor instead of through the
            // SynergyRecord setter. As a result no validation runs, no change events are raised
            // and OriginalSynergyRecord is not set here.
            RecordHandle.Record.column_main.RecordDesc.Store(synRec);

            extendedConstructor();
        }

        /// <summary>
        /// Same sequence as the string constructor, but the record comes from the structure held in
        /// the Gen_Couple wrapper.
        /// </summary>
        public Column_Data([In] [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRColumn")] Gen_Couple<ColumnStructure, StrColumn> synRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                prepareRecord();
                RecordHandle = new ColumnRecordHandle(ref SysUtil2.MakeRef<ColumnBuffer>(RecordPointer));
            }

            mDoneSynergyRecordValue = true;
            doingClearFocus = false;

            mIsNew = false;

            configureFieldInfo();
            setFieldNames();


            // Loads the fields from synRec.wrapper without going through the SynergyRecord setter,
            // so, as with the string form, nothing is validated or announced.
            RecordHandle.Record.column_main.Assign(synRec.wrapper);

            extendedConstructor();
        }
        /// <summary>
        /// Like the string constructor, but ObjectRaisesPropertyChanged is set from notifyUI before
        /// the fields are loaded. This controls how this object reports changes to the UI from then
        /// on.
        /// </summary>
        public Column_Data([In] string synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                prepareRecord();
                RecordHandle = new ColumnRecordHandle(ref SysUtil2.MakeRef<ColumnBuffer>(RecordPointer));
            }

            mDoneSynergyRecordValue = true;
            doingClearFocus = false;

            ObjectRaisesPropertyChanged = notifyUI;

            mIsNew = false;

            configureFieldInfo();
            setFieldNames();

            RecordHandle.Record.column_main.RecordDesc.Store(synRec);

            extendedConstructor();
        }

        /// <summary>
        /// Structure-wrapper constructor that also sets the notification mode before loading,
        /// matching the string overload above.
        /// </summary>
        public Column_Data([In] [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRColumn")] Gen_Couple<ColumnStructure, StrColumn> synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                prepareRecord();
                RecordHandle = new ColumnRecordHandle(ref SysUtil2.MakeRef<ColumnBuffer>(RecordPointer));
            }

            mDoneSynergyRecordValue = true;
            doingClearFocus = false;

            ObjectRaisesPropertyChanged = notifyUI;

            mIsNew = false;

            configureFieldInfo();
            setFieldNames();


            RecordHandle.Record.column_main.Assign(synRec.wrapper);

            extendedConstructor();
        }


        /// <summary>                                                                                                                         
        /// Configure the field array and dictionary we are going to use                                                                      
        /// </summary>                                                                                                                        
        private void configureFieldInfo()
        {
            // Only references are assigned here; the instance works on the static list and
            // dictionary themselves.
            mfieldArray = mStaticFieldList;
            mfieldDictionary = mStaticFieldDictionary;
        }

        /// <summary>                                                                                                                         
        /// Set the field names and headings that will be exposed to the UI                                                                   
        /// </summary>                                                                                                                        
        private void setFieldNames()
        {
            // As in configureFieldInfo, these instance fields refer to the shared static lists
            // rather than to copies.
            mFieldNames = mStaticFieldNameList;
            mFieldHeadings = mStaticFieldHeadingList;
        }

        #region Properties 
        /// <summary>
        /// The getter returns a trimmed copy of the 100-character field, so trailing padding does
        /// not reach bindings or the comparisons in CompareObjects. The setter acts only when the
        /// stored field differs from the incoming value; assigning an equal value raises nothing.
        /// </summary>
        [SynLoad(tp = 1)]
        public AlphaDesc Name
        {
            [SynLoad(tp = 1)]
            get => (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Record.column_main.str_name).ValueCopy();
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(RecordHandle.Record.column_main.str_name, value))
                {
                    RecordHandle.Record.column_main.str_name.Store(value);

                    // Validation runs after the store so that field 1 is checked against the new
                    // value. It runs before the notification so that bindings re-read a value
                    // whose validity is already updated.
                    ValidateEnteredData(1);

                    RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Same pattern as Name, applied to the type field and field number 2.
        /// </summary>
        [SynLoad(tp = 1)]
        public AlphaDesc Type
        {
            [SynLoad(tp = 1)]
            get => (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Record.column_main.str_type).ValueCopy();
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(RecordHandle.Record.column_main.str_type, value))
                {
                    RecordHandle.Record.column_main.str_type.Store(value);

                    ValidateEnteredData(2);

                    RaisePropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Reads and writes the flag directly in the buffer layout instead of through
        /// RecordHandle.Record. The setter, like the alpha setters, acts only on a real change: it
        /// validates field 3, then raises "Readonly".
        /// </summary>
        public bool Readonly
        {
            get => SysUtil2.MakeRef<ColumnBuffer>(RecordPointer).Layout.column_main.str_readonly;
            [param: In]
            set
            {
                if (!(SysUtil2.MakeRef<ColumnBuffer>(RecordPointer).Layout.column_main.str_readonly == value))
                {
                    SysUtil2.MakeRef<ColumnBuffer>(RecordPointer).Layout.column_main.str_readonly = value;

                    ValidateEnteredData(3);

                    RaisePropertyChanged("Readonly");
                }
            }
        }

        /// <summary>
        /// View over a ColumnRecordLayout that exposes the COLUMN structure as a StrColumn, whose
        /// members (str_name, str_type, RecordDesc) the properties and SynergyRecord use.
        /// </summary>
        [SynRecord(nm = "Symphony.Harmony.Model.Column_Data.#1", md = -2147483648, sz = 204, of = 0, df = 262288)]
        public sealed class ColumnRecordView
        {
            [SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRColumn", ac = 1)]
            public StrColumn column_main;

            /// <summary>
            /// constructor for structure: COLUMN
            /// </summary>
            public ColumnRecordView(ref ColumnRecordLayout ptr)
            {
                // Built from a reference to the layout's structure, so the view addresses the
                // buffer memory passed in through ColumnRecordHandle.
                column_main = new StrColumn(ref ptr.column_main);
            }
        }

        /// <summary>
        /// Exactly 204 bytes, equal to RPSStructureSize, with the COLUMN structure at offset 0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 204)]
        [SynRecord(nm = "Symphony.Harmony.Model.Column_Data.#1", md = -2147483648, sz = 204, of = 0, df = 262288)]
        public struct ColumnRecordLayout
        {
            /// <summary>
            /// Field for structure: COLUMN
            /// </summary>
            [FieldOffset(0)]
            public ColumnStructure column_main;

        }

        /// <summary>
        /// The buffer is 208 bytes, four more than the record layout. prepareRecord allocates and
        /// the finalizer frees this same 208, so all three sizes must change together.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 208)]
        public struct ColumnBuffer
        {
            /// <summary>
            /// Field for structure: COLUMN
            /// </summary>
            [FieldOffset(0)]
            public ColumnRecordLayout Layout;

        }

        /// <summary>
        /// Holds the view built over a buffer; each constructor creates one for the instance's own
        /// buffer.
        /// </summary>
        public sealed class ColumnRecordHandle
        {
            public ColumnRecordView Record;
            public ColumnRecordHandle(ref ColumnBuffer buffer) => Record = new ColumnRecordView(ref buffer.Layout);

        }

        /// <summary>
        /// The getter returns the whole record as a string taken from the record descriptor. The
        /// setter replaces all fields at once and then revalidates and announces them.
        /// </summary>
        public override string SynergyRecord
        {
            get
            {
                return RecordHandle.Record.column_main.RecordDesc.ToString();
            }
            [param: In]
            set
            {
                // Only an assignment made while the flag is false is kept as
                // OriginalSynergyRecord. For example, on an object made by the default
                // constructor, the first assignment becomes the original and a second assignment
                // does not.
                if (!mDoneSynergyRecordValue)
                {
                    OriginalSynergyRecord = value;
                }

                mDoneSynergyRecordValue = true;
                setUsed();
                RecordHandle.Record.column_main.RecordDesc.Store(value);

                // Each field is marked valid before its optional re-validation, so errors left
                // from the previous record are dropped. When mValidateSynergyData is false, the
                // fields simply stay marked valid.
                SetFieldValid("Name");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(1);
                }
                SetFieldValid("Type");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(2);
                }
                SetFieldValid("Readonly");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(3);
                }
                // A null property name reports that every property changed.
                // RaiseSynergyRecordChanged then signals the whole-record change separately.
                RaisePropertyChanged(null);

                RaiseSynergyRecordChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>                                                                                                                         
        /// Initializes all the fields in the grid                                                                                            
        /// </summary>                                                                                                                        
        public override void InitData()
        {
            // Resets the structure through InitRecord with 204, the record size, then announces
            // every property and lets the base class finish its own initialization.
            RecordHandle.Record.column_main.InitRecord(0, 204, 3);

            RaisePropertyChanged(null);
            base.InitData();
        }

        /// <summary>
        /// Validates the three fields in record order and raises each field's change right after
        /// its own validation, so each binding refreshes with its own result.
        /// </summary>
        public override void InitialValidateData()
        {
            ValidateEnteredData(1);
            RaisePropertyChanged("Name");
            ValidateEnteredData(2);
            RaisePropertyChanged("Type");
            ValidateEnteredData(3);
            RaisePropertyChanged("Readonly");
        }

        /// <summary>                                                                                                                         
        /// Sets the current field focus                                                                                                      
        /// </summary>                                                                                                                        
        public override void SetFieldFocusFlag([In] string fieldName)
        {
            // Matches only the upper-case keys, so "Name" or any unknown name sets field 0.
            // CurrentFieldInfo is announced afterwards so bindings re-read it.
            if (fieldName == "NAME")
            {
                mCurrentField = 1;
            }
            else if (fieldName == "TYPE")
            {
                mCurrentField = 2;
            }
            else if (fieldName == "READONLY")
            {
                mCurrentField = 3;
            }
            else
            {
                mCurrentField = 0;
            }
            RaisePropertyChanged("CurrentFieldInfo");
        }

        /// <summary>
        /// Chooses text by mCurrentField. Every branch, including field 0 and any unknown number,
        /// returns the same literal.
        /// </summary>
        public string CurrentFieldInfo
        {
            get
            {
                switch (mCurrentField)
                {
                    case 1:
                        return "";
                    case 2:
                        return "";
                    case 3:
                        return "";
                    case 0:
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// The enabled state is kept by the base class per field number. RaiseNonRPSPropertyChanged
        /// is used because these setters change UI state, not the record buffer.
        /// </summary>
        public bool NameIsEnabled
        {
            get => GetFieldEnabledState(1);
            [param: In]
            set
            {
                SetFieldEnabledState(1, value);
                RaiseNonRPSPropertyChanged("NameIsEnabled");
            }
        }
        public bool TypeIsEnabled
        {
            get => GetFieldEnabledState(2);
            [param: In]
            set
            {
                SetFieldEnabledState(2, value);
                RaiseNonRPSPropertyChanged("TypeIsEnabled");
            }
        }
        public bool ReadonlyIsEnabled
        {
            get => GetFieldEnabledState(3);
            [param: In]
            set
            {
                SetFieldEnabledState(3, value);
                RaiseNonRPSPropertyChanged("ReadonlyIsEnabled");
            }
        }

        /// <summary>
        /// The setter clears all three focus flags before storing the new value. Setting true
        /// therefore leaves only Name focused, and setting false leaves none focused. The
        /// notification is raised even when the value is unchanged.
        /// </summary>
        public bool NameIsFocused
        {
            get => mNameIsFocused;
            [param: In]
            set
            {
                clearFocus();
                mNameIsFocused = value;
                RaiseNonRPSPropertyChanged("NameIsFocused");
            }
        }
        public bool TypeIsFocused
        {
            get => mTypeIsFocused;
            [param: In]
            set
            {
                clearFocus();
                mTypeIsFocused = value;
                RaiseNonRPSPropertyChanged("TypeIsFocused");
            }
        }
        public bool ReadonlyIsFocused
        {
            get => mReadonlyIsFocused;
            [param: In]
            set
            {
                clearFocus();
                mReadonlyIsFocused = value;
                RaiseNonRPSPropertyChanged("ReadonlyIsFocused");
            }
        }
        /// <summary>
        /// Read-only UI state per field number, kept by the base class. It is separate from the
        /// Readonly record field, whose own UI state is ReadonlyIsReadOnly.
        /// </summary>
        public bool NameIsReadOnly
        {
            get => GetFieldReadOnlyState(1);
            [param: In]
            set
            {
                SetFieldReadOnlyState(1, value);
                RaiseNonRPSPropertyChanged("NameIsReadOnly");
            }
        }

        public bool TypeIsReadOnly
        {
            get => GetFieldReadOnlyState(2);
            [param: In]
            set
            {
                SetFieldReadOnlyState(2, value);
                RaiseNonRPSPropertyChanged("TypeIsReadOnly");
            }
        }

        public bool ReadonlyIsReadOnly
        {
            get => GetFieldReadOnlyState(3);
            [param: In]
            set
            {
                SetFieldReadOnlyState(3, value);
                RaiseNonRPSPropertyChanged("ReadonlyIsReadOnly");
            }
        }
        #endregion

        #region Semi-public Methods

        /// <summary>
        /// Re-entrancy guard. Clearing a flag goes through its property setter, which calls
        /// clearFocus again, and the guard makes that inner call return at once. For example, with
        /// Type focused, setting NameIsFocused runs clearFocus, then TypeIsFocused = false, whose
        /// nested clearFocus is skipped; the guard resets, and then Name is set.
        /// </summary>
        bool doingClearFocus;
        private void clearFocus()
        {
            if (!doingClearFocus)
            {
                doingClearFocus = true;
                if (NameIsFocused)
                    NameIsFocused = false;
                if (TypeIsFocused)
                    TypeIsFocused = false;
                if (ReadonlyIsFocused)
                    ReadonlyIsFocused = false;
                doingClearFocus = false;
            }
        }

        /// <summary>                                                                                                                         
        /// Sets the field error details for a given field name                                                                               
        /// </summary>                                                                                                                        
        public void FieldErrorDetails([In] string fldName, [In] string errorText)
        {
            // The error is recorded first, and then the field's change is raised so a bound error
            // display re-reads it.
            setErrorDetails(fldName, errorText);
            RaisePropertyChanged(fldName);
        }

        /// <summary>                                                                                                                         
        /// Sets the field valid details for a given field name                                                                              
        /// </summary>                                                                                                                        
        public void FieldValidDetails([In] string fldName)
        {
            // The field is marked valid, and then its change is raised so bindings drop any error
            // shown for it.
            SetFieldValid(fldName);
            RaisePropertyChanged(fldName);
        }
        #endregion

        /// <summary>                                                                                                                         
        /// Comparator for sorting and ordering the objects                    
        /// </summary>                                                                                                                        
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        private struct CompareResultStruct
        {
            /// <summary>
            /// Holds the comparison result at offset 0. CompareObjects reads it back as its return
            /// value.
            /// </summary>
            [FieldOffset(0)]
            public int result;

        }

        [StructLayout(LayoutKind.Explicit, Size = 8)]
        private struct CompareResultHolder
        {
            [FieldOffset(0)]
            public CompareResultStruct CompareResult;

        }
        /// <summary>
        /// Compares two Column_Data objects on the named column; for the three known columns both
        /// arguments are cast, so other types throw InvalidCastException. Equal values give 0.
        /// Otherwise Ascending gives 1 when obj1 is greater and -1 when smaller, and Descending
        /// flips both. For example, Names "B" and "A" give 1 ascending and -1 descending. Unknown
        /// column names go to CustomCompareObjects.
        /// </summary>
        public override int CompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
        {
            CompareResultHolder myrecord = default(CompareResultHolder);
            if (colName == "Name")
            {
                // The trimmed values from the Name getter are compared, so trailing padding does
                // not affect equality or order.
                if (((Column_Data)obj1).Name == ((Column_Data)obj2).Name)
                {
                    myrecord.CompareResult.result = 0;
                }
                else if (((Column_Data)obj1).Name > ((Column_Data)obj2).Name)
                {
                    if (sortDir == SynergySortOrder.Descending)
                    {
                        myrecord.CompareResult.result = (-1);
                    }
                    else
                    {
                        myrecord.CompareResult.result = 1;
                    }
                }
                else
                {
                    if (sortDir == SynergySortOrder.Ascending)
                    {
                        myrecord.CompareResult.result = (-1);
                    }
                    else
                    {
                        myrecord.CompareResult.result = 1;
                    }
                }
            }
            else
            {
                if (colName == "Type")
                {
                    if (((Column_Data)obj1).Type == ((Column_Data)obj2).Type)
                    {
                        myrecord.CompareResult.result = 0;
                    }
                    else if (((Column_Data)obj1).Type > ((Column_Data)obj2).Type)
                    {
                        if (sortDir == SynergySortOrder.Descending)
                        {
                            myrecord.CompareResult.result = (-1);
                        }
                        else
                        {
                            myrecord.CompareResult.result = 1;
                        }
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Ascending)
                        {
                            myrecord.CompareResult.result = (-1);
                        }
                        else
                        {
                            myrecord.CompareResult.result = 1;
                        }
                    }
                }
                else
                {
                    if (colName == "Readonly")
                    {
                        // For the flag, true counts as the greater value: obj1 true and obj2 false
                        // give 1 when ascending and -1 when descending.
                        if (((Column_Data)obj1).Readonly == ((Column_Data)obj2).Readonly)
                        {
                            myrecord.CompareResult.result = 0;
                        }
                        else if (((Column_Data)obj1).Readonly == true)
                        {
                            if (sortDir == SynergySortOrder.Descending)
                            {
                                myrecord.CompareResult.result = (-1);
                            }
                            else
                            {
                                myrecord.CompareResult.result = 1;
                            }
                        }
                        else
                        {
                            if (sortDir == SynergySortOrder.Ascending)
                            {
                                myrecord.CompareResult.result = (-1);
                            }
                            else
                            {
                                myrecord.CompareResult.result = 1;
                            }
                        }
                    }
                    else
                    {
                        // Any other column name is passed unchanged to the overridable custom
                        // comparison, including its sort direction.
                        myrecord.CompareResult.result = CustomCompareObjects(obj1, obj2, colName, sortDir);
                    }
                }
            }
            return myrecord.CompareResult.result;
        }

        /// <summary>                                                                                                                         
        /// Serialization string for every field in the object                                                                                
        /// </summary>                                                                                                                        
        [JsonProperty()]
        public byte[] SerializableSynergyRecord
        {
            // The getter converts name and type through the alpha converter, takes the flag
            // straight from the buffer and packs all three with structureToByteArray. The setter
            // unpacks them in the same order and writes them back.
            get
            {
                clsstrColumn tmpSTRUCT = new clsstrColumn();
                tmpSTRUCT.csName = (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.Record.column_main.str_name.ValueCopy(), null, null, null);
                tmpSTRUCT.csType = (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.Record.column_main.str_type.ValueCopy(), null, null, null);
                tmpSTRUCT.csReadonly = SysUtil2.MakeRef<ColumnBuffer>(RecordPointer).Layout.column_main.str_readonly;
                return structureToByteArray(tmpSTRUCT);
            }
            [param: In]
            set
            {
                // Writes the three fields directly into the buffer, bypassing the property
                // setters. No validation or change notification runs, and OriginalSynergyRecord is
                // left as it was.
                clsstrColumn tmpSTRUCT = byteArrayToStructure(value);
                RecordHandle.Record.column_main.str_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csName, null, null, null));
                RecordHandle.Record.column_main.str_type.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csType, null, null, null));
                SysUtil2.MakeRef<ColumnBuffer>(RecordPointer).Layout.column_main.str_readonly = tmpSTRUCT.csReadonly;
            }
        }

        /// <summary>
        /// In-memory carrier between the converters and the binary writer and reader. The byte
        /// array is written field by field, so this declared layout does not shape it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        private struct clsstrColumn
        {
            public string csName;
            public string csType;
            public bool csReadonly;

        }

        /// <summary>
        /// Writes name, type and then the flag as its text "True" or "False". BinaryWriter prefixes
        /// each string with its UTF-8 byte length as a 7-bit encoded integer. For example, name
        /// "ID", type "INT" and false become 2,I,D,3,I,N,T,5,F,a,l,s,e, which is 13 bytes.
        /// </summary>
        private static Byte[] structureToByteArray([In] clsstrColumn tmpSTRUCT)
        {
            BinaryWriter bw = null;
            MemoryStream ms = new MemoryStream();
            try
            {
                bw = new BinaryWriter(ms);
                bw.Write(tmpSTRUCT.csName);
                bw.Write(tmpSTRUCT.csType);
                bw.Write(tmpSTRUCT.csReadonly.ToString());
            }
            finally
            {
                // Disposing the writer also closes the MemoryStream, but ToArray still works on a
                // closed MemoryStream, so the bytes are read after the finally block.
                if (bw != null) bw.Dispose();
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Reads the three strings in the order they were written. The flag text is parsed with
        /// Convert.ToBoolean, which accepts "True" or "False" in any case and throws
        /// FormatException for other text. A truncated array makes ReadString throw
        /// EndOfStreamException, and a null array throws ArgumentNullException from the
        /// MemoryStream constructor.
        /// </summary>
        private static clsstrColumn byteArrayToStructure([In] byte[] bytearray)
        {
            clsstrColumn result = new clsstrColumn();
            BinaryReader br = null;
            MemoryStream ms = new MemoryStream(bytearray);
            try
            {
                br = new BinaryReader(ms);
                result.csName = br.ReadString();
                result.csType = br.ReadString();
                result.csReadonly = Convert.ToBoolean(br.ReadString());
            }
            finally
            {
                if (br != null) br.Dispose();
            }
            return result;
        }

        /// <summary>                                                                                                                         
        /// Size of original SynergyRecord in bytes, when a new object we will still have a full size record for comparisons                  
        /// </summary>                                                                                                                        
        public override int StructureSize { get { return RPSStructureSize; } }

        #region Synergy RFA life cycle
        void prepareRecord()
        {
            // Allocates the 208-byte unmanaged buffer, which the finalizer later frees with the
            // same size.
            RecordPointer = SysRoutines.malloc2(208);
            // Zero-fills the buffer by assigning a default ColumnBuffer through the returned
            // reference. Readonly therefore starts false, and every byte stays zero until InitData
            // or a load overwrites the record.
            SysUtil2.MakeRef<ColumnBuffer>(RecordPointer) = default(ColumnBuffer);
        }
        /// <summary>
        /// Releases the buffer with the same 208-byte size used by prepareRecord. RecordHandle,
        /// Readonly and SerializableSynergyRecord all point into this memory, so none of them may
        /// be used after finalization.
        /// </summary>
        ~Column_Data()
        {
            SysRoutines.free2(RecordPointer, 208);
        }
        #endregion
    }
}
