/*
 * Presents one fixed 800-byte unmanaged record holding five alpha fields as a bindable data
 * object. Each constructor allocates the block, builds a RecordHandle over it, points the instance
 * at field tables shared by every instance, and then either clears the buffer or loads it from a
 * record string or buffer pair. The typed properties read and write slices of that block, validate
 * by field number 1 to 5 and raise change notifications, while SynergyRecord replaces the whole
 * block at once. Enabled, read-only and focus flags, a column comparer and a length-prefixed byte
 * form for JSON all sit on the same block, which the finalizer frees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using System.Reflection;
using Newtonsoft.Json;

using Symphony.Conductor;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;

namespace Symphony.Harmony.Model
{
    /// <summary>
    /// Only members marked JsonProperty are serialized, so the whole object travels as the single
    /// SerializableSynergyRecord byte array; Newtonsoft writes a byte[] as a base64 string.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Routine_Data : DataObjectBase
    {
        #region Static Member fields

        /// <summary>
        /// Set once in the static constructor to the PropertyInfo of SerializableSynergyRecord, so
        /// callers reach the serializable form by reflection without naming it.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo;
        /// <summary>
        /// Set to "ROUTINE" and 800 in the static constructor; 800 is the same size used by
        /// AllocateRecord, the finalizer, InitData and StructureSize.
        /// </summary>
        public static string RPSStructureName;
        public static int RPSStructureSize;

        /// <summary>
        /// We need to track whethor we have done the initial SynergyRecord
        /// value transaction.
        /// </summary>
        private bool mDoneSynergyRecordValue = false;

        /// <summary>
        /// One converter per Synergy field kind; the alpha converter turns each record field into a
        /// .NET string and back for SerializableSynergyRecord.
        /// </summary>
        private SynergyDecimalDateConverter mDateConveter = new SynergyDecimalDateConverter();
        private SynergyAlphaConverter mAlphaConveter = new SynergyAlphaConverter();
        private SynergyDecimalConverter mDecimalConveter = new SynergyDecimalConverter();
        private SynergyImpliedDecimalConverter mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
        private SynergyIntConverter mIntegerConveter = new SynergyIntConverter();
        private SynergyAlphaYNConverter mAlphaYNConveter = new SynergyAlphaYNConverter();
        /// <summary>
        /// Static field tables are built once and shared by reference by every instance through
        /// configureFieldInfo and setFieldNames, so a change made through one object is seen by all
        /// of them.
        /// </summary>
        private static List<BaseFieldInformation> mStaticFieldList = new List<BaseFieldInformation>();
        private static Dictionary<string, int> mStaticFieldDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Kept in step by index: entry i of the name list pairs with entry i of the heading list,
        /// for example "Classname" with "Class name".
        /// </summary>
        private static List<string> mStaticFieldNameList = new List<string>();
        private static List<string> mStaticFieldHeadingList = new List<string>();

         /// <summary>
         /// Backing flags for the IsFocused properties; clearFocus keeps at most one of them true
         /// after any setter runs.
         /// </summary>
         private bool mNameIsFocused;
        private bool mClassnameIsFocused;
        private bool mAssemblyIsFocused;
        private bool mFullyqualifiednameIsFocused;
        private bool mReturntypeIsFocused;
        /// <summary>
        /// Re-entry guard for clearFocus, which calls the very setters that call it.
        /// </summary>
        private bool doingClearFocus;

        /// <summary>
        /// Address of the unmanaged 800-byte block from SysRoutines.malloc2; the finalizer passes
        /// it back to free2.
        /// </summary>
        public IntPtr RecordPointer;
        /// <summary>
        /// Typed view over the block at RecordPointer; every field property reads and writes
        /// through Handle.View.routine_main.
        /// </summary>
        public RecordHandle Handle;

        /// <summary>
        /// Fills the shared field tables once per process, before any instance can use them.
        /// </summary>
        static Routine_Data()
        {
            RPSStructureName = "ROUTINE";
            RPSStructureSize = 800;
            // GetRuntimeProperty looks the property up by name, so renaming
            // SerializableSynergyRecord without updating this string would leave the entry null.
            SynergyMemberInfo = new List<MemberInfo>(1) { typeof(Routine_Data).GetRuntimeProperty("SerializableSynergyRecord") };
            // The position and length pairs 1/100, 101/200, 301/100, 401/200 and 601/200 adjoin
            // without gaps and end at byte 800, which is the record size; a resized field must
            // shift every later position.
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NAME", "Name", "", "", "", "NAME",  1, 100, 0, 0, 0, 0, "ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "CLASSNAME", "Classname", "", "", "", "CLASSNAME",  101, 200, 0, 0, 0, 0, "ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "ASSEMBLY", "Assembly", "", "", "", "ASSEMBLY",  301, 100, 0, 0, 0, 0, "ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "FULLYQUALIFIEDNAME", "Fullyqualifiedname", "", "", "", "FULLYQUALIFIEDNAME",  401, 200, 0, 0, 0, 0, "ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "RETURNTYPE", "Returntype", "", "", "", "RETURNTYPE",  601, 200, 0, 0, 0, 0, "ALPHA",false,0,0);
            // Names and headings are added in field order 1 to 5, the same numbering that
            // ValidateEnteredData, GetFieldEnabledState and mCurrentField use.
            mStaticFieldNameList.Add("Name");
            mStaticFieldHeadingList.Add("Method name");
            mStaticFieldNameList.Add("Classname");
            mStaticFieldHeadingList.Add("Class name");
            mStaticFieldNameList.Add("Assembly");
            mStaticFieldHeadingList.Add("Assembly name");
            mStaticFieldNameList.Add("Fullyqualifiedname");
            mStaticFieldHeadingList.Add("Fully qualified name");
            mStaticFieldNameList.Add("Returntype");
            mStaticFieldHeadingList.Add("Return type");

        }

        /// <summary>
        /// Creates an empty record: allocates the block, clears it through InitData, then lets
        /// extendedConstructor finish the setup.
        /// </summary>
        public Routine_Data()
        {
            // RecordPointer has no initializer and is therefore zero in a new object, so this
            // branch runs and the block is allocated before Handle is built over it.
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Handle = new RecordHandle(ref SysUtil2.MakeRef<RecordBlock>(RecordPointer));
            }
            // Stays true while InitData runs, so nothing done during setup is taken as the first
            // record value.
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            this.configureFieldInfo();
            this.setFieldNames();
            InitData();
            // Reset to false only in this constructor, so the first later assignment to
            // SynergyRecord is saved as OriginalSynergyRecord; the other constructors leave it
            // true and save nothing.
            mDoneSynergyRecordValue = false;
            extendedConstructor();
        }
        /// <summary>
        /// Loads an existing record from its string form; mIsNew is cleared because the data came
        /// from elsewhere, and InitData is skipped because Store overwrites the whole buffer.
        /// </summary>
        public Routine_Data([In] String synRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Handle = new RecordHandle(ref SysUtil2.MakeRef<RecordBlock>(RecordPointer));
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            // Stores the string over the full record; field boundaries come from the position
            // table, so the string is read in the same 800-byte layout.
            Handle.View.routine_main.FullRecord.Store(synRec);
            extendedConstructor();
        }
        /// <summary>
        /// Same as the string constructor, but copies from a buffer and record pair by assigning
        /// its wrapper onto routine_main.
        /// </summary>
        public Routine_Data([In] [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRRoutine")] Gen_Couple<RoutineBuffer, RoutineRecord> synRec)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Handle = new RecordHandle(ref SysUtil2.MakeRef<RecordBlock>(RecordPointer));
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            Handle.View.routine_main.Assign(synRec.wrapper);
            extendedConstructor();
        }

        /// <summary>
        /// String-loading constructor that also sets ObjectRaisesPropertyChanged before any data is
        /// stored, so the chosen notification mode already applies while loading.
        /// </summary>
        public Routine_Data([In] String synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Handle = new RecordHandle(ref SysUtil2.MakeRef<RecordBlock>(RecordPointer));
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            Handle.View.routine_main.FullRecord.Store(synRec);
            extendedConstructor();
        }
        /// <summary>
        /// Buffer-pair constructor with the same early notification setting as the constructor
        /// above.
        /// </summary>
        public Routine_Data([In] [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRRoutine")] Gen_Couple<RoutineBuffer, RoutineRecord> synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == IntPtr.Zero)
            {
                AllocateRecord();
                Handle = new RecordHandle(ref SysUtil2.MakeRef<RecordBlock>(RecordPointer));
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            this.configureFieldInfo();
            this.setFieldNames();
            Handle.View.routine_main.Assign(synRec.wrapper);
            extendedConstructor();
        }

        /// <summary>
        /// Points this instance at the shared static field tables rather than copying them.
        /// </summary>
        private void configureFieldInfo()
        {
            mfieldArray = Routine_Data.mStaticFieldList;
            mfieldDictionary = Routine_Data.mStaticFieldDictionary;
        }

        /// <summary>
        /// Shares the static name and heading lists the same way, so headings such as "Method name"
        /// are the same for every instance.
        /// </summary>
        private void setFieldNames()
        {
            mFieldNames = mStaticFieldNameList;
            mFieldHeadings = mStaticFieldHeadingList;
        }

        /// <summary>
        /// Each field property follows one pattern: the getter returns the stored text with
        /// trailing blanks trimmed by f_atrim, and the setter writes only when the value differs.
        /// </summary>
        [SynLoad(tp = 1)]
        public AlphaDesc Name {
            [SynLoad(tp = 1)]
            get
            { return (AlphaDesc)SysRoutines.f_atrim(Handle.View.routine_main.str_name).ValueCopy();}
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                // op_NES is the not-equal comparison, so assigning an unchanged value skips the
                // store, the validation and the notification.
                if (AlphaDesc.op_NES(Handle.View.routine_main.str_name, value))
                {
                    Handle.View.routine_main.str_name.Store(value);
                    // The number passed is the field's position in the static table, here 1 for
                    // Name; the following properties use 2 to 5 in the same order.
                    ValidateEnteredData(1);
                    RaisePropertyChanged("Name");
                }
            }
        }

        [SynLoad(tp = 1)]
        public AlphaDesc Classname {
            [SynLoad(tp = 1)]
            get
            { return (AlphaDesc)SysRoutines.f_atrim(Handle.View.routine_main.str_classname).ValueCopy();}
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(Handle.View.routine_main.str_classname, value))
                {
                    Handle.View.routine_main.str_classname.Store(value);
                    ValidateEnteredData(2);
                    RaisePropertyChanged("Classname");
                }
            }
        }

        [SynLoad(tp = 1)]
        public AlphaDesc Assembly {
            [SynLoad(tp = 1)]
            get
            { return (AlphaDesc)SysRoutines.f_atrim(Handle.View.routine_main.str_assembly).ValueCopy();}
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(Handle.View.routine_main.str_assembly, value))
                {
                    Handle.View.routine_main.str_assembly.Store(value);
                    ValidateEnteredData(3);
                    RaisePropertyChanged("Assembly");
                }
            }
        }

        [SynLoad(tp = 1)]
        public AlphaDesc Fullyqualifiedname {
            [SynLoad(tp = 1)]
            get
            { return (AlphaDesc)SysRoutines.f_atrim(Handle.View.routine_main.str_fullyqualifiedname).ValueCopy();}
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(Handle.View.routine_main.str_fullyqualifiedname, value))
                {
                    Handle.View.routine_main.str_fullyqualifiedname.Store(value);
                    ValidateEnteredData(4);
                    RaisePropertyChanged("Fullyqualifiedname");
                }
            }
        }

        [SynLoad(tp = 1)]
        public AlphaDesc Returntype {
            [SynLoad(tp = 1)]
            get
            { return (AlphaDesc)SysRoutines.f_atrim(Handle.View.routine_main.str_returntype).ValueCopy();}
            [param: In]
            [param: SynLoad(tp = 1)]
            set
            {
                if (AlphaDesc.op_NES(Handle.View.routine_main.str_returntype, value))
                {
                    Handle.View.routine_main.str_returntype.Store(value);
                    ValidateEnteredData(5);
                    RaisePropertyChanged("Returntype");
                }
            }
        }
        
        /// <summary>
        /// Exposes the whole 800-byte record as one string, so one assignment replaces all five
        /// fields at once.
        /// </summary>
        public override String SynergyRecord {
            get
            {
                return Handle.View.routine_main.FullRecord.ToString();
            }
            [param: In]
            set
            {
                // The flag is false only after the default constructor, so the first assignment
                // after it records the original value and later assignments keep that value.
                if (mDoneSynergyRecordValue != true)
                {
                    OriginalSynergyRecord = value;
                }
                mDoneSynergyRecordValue = true;
                // Marks the object as used before the new data is stored.
                setUsed();
                // Replaces all five fields in one store; the per-field setters are bypassed, so
                // the validity and notification steps below stand in for them.
                Handle.View.routine_main.FullRecord.Store(value);
                // Each field is first marked valid, which clears any earlier error, and is then
                // revalidated only when mValidateSynergyData is set, in field order 1 to 5.
                SetFieldValid("Name");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(1);
                }
                SetFieldValid("Classname");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(2);
                }
                SetFieldValid("Assembly");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(3);
                }
                SetFieldValid("Fullyqualifiedname");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(4);
                }
                SetFieldValid("Returntype");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(5);
                }
                // A null property name signals that every property may have changed, so bindings
                // refresh all fields at once.
                RaisePropertyChanged(null);
                RaiseSynergyRecordChanged();
            }
        }

        /// <summary>
        /// Clears the record so every field reads back empty, notifies bindings, then runs the base
        /// class's setup.
        /// </summary>
        public override void InitData()
        {
            // Covers bytes 0 up to 800, the full length of the block.
            Handle.View.routine_main.InitBuffer(0, 800, 3);
            RaisePropertyChanged(null);
            base.InitData();
        }

        /// <summary>
        /// Runs validation for all five fields in order and raises a change for each, so any errors
        /// reach the UI without the user editing a field.
        /// </summary>
        public override void InitialValidateData()
        {
            ValidateEnteredData(1);
            RaisePropertyChanged("Name");
            ValidateEnteredData(2);
            RaisePropertyChanged("Classname");
            ValidateEnteredData(3);
            RaisePropertyChanged("Assembly");
            ValidateEnteredData(4);
            RaisePropertyChanged("Fullyqualifiedname");
            ValidateEnteredData(5);
            RaisePropertyChanged("Returntype");
        }

        /// <summary>
        /// Maps a field name to its number 1 to 5; the match is case-sensitive and uses the
        /// upper-case names from the static table, so "Name" falls to 0, meaning no current field.
        /// </summary>
        public override void SetFieldFocusFlag([In] string fieldName)
        {
            if (fieldName == "NAME")
            {
                mCurrentField = 1;
            }
            else if (fieldName == "CLASSNAME")
            {
                mCurrentField = 2;
            }
            else if (fieldName == "ASSEMBLY")
            {
                mCurrentField = 3;
            }
            else if (fieldName == "FULLYQUALIFIEDNAME")
            {
                mCurrentField = 4;
            }
            else if (fieldName == "RETURNTYPE")
            {
                mCurrentField = 5;
            }
            else
            {
                mCurrentField = 0;
            }
            RaisePropertyChanged("CurrentFieldInfo");
        }

        /// <summary>
        /// Returns an empty string for every field number, including 0 and any number not handled
        /// above.
        /// </summary>
        public string CurrentFieldInfo
        {
        get
        {
            switch (mCurrentField)
            {
            case 1 : return ""; 
            case 2 : return ""; 
            case 3 : return ""; 
            case 4 : return ""; 
            case 5 : return ""; 
            case 0 :
            default: return "";
            }
        }
        }

        /// <summary>
        /// The enabled and read-only properties keep their state in the base class by field number;
        /// they raise RaiseNonRPSPropertyChanged because these flags are not part of the record.
        /// </summary>
        public bool NameIsEnabled {
        get
        { return GetFieldEnabledState(1);} 
        [param: In]
        set 
        {
            SetFieldEnabledState(1, value);
            RaiseNonRPSPropertyChanged("NameIsEnabled"); 
        }
        }

        public bool ClassnameIsEnabled {
        get
        { return GetFieldEnabledState(2);} 
        [param: In]
        set 
        {
            SetFieldEnabledState(2, value);
            RaiseNonRPSPropertyChanged("ClassnameIsEnabled"); 
        }
        }

        public bool AssemblyIsEnabled {
        get
        { return GetFieldEnabledState(3);} 
        [param: In]
        set 
        {
            SetFieldEnabledState(3, value);
            RaiseNonRPSPropertyChanged("AssemblyIsEnabled"); 
        }
        }

        public bool FullyqualifiednameIsEnabled {
        get
        { return GetFieldEnabledState(4);} 
        [param: In]
        set 
        {
            SetFieldEnabledState(4, value);
            RaiseNonRPSPropertyChanged("FullyqualifiednameIsEnabled"); 
        }
        }

        public bool ReturntypeIsEnabled {
        get
        { return GetFieldEnabledState(5);} 
        [param: In]
        set 
        {
            SetFieldEnabledState(5, value);
            RaiseNonRPSPropertyChanged("ReturntypeIsEnabled"); 
        }
        }

        /// <summary>
        /// Setting any focus flag first clears all of them and then sets its own, so setting
        /// ClassnameIsFocused to true while NameIsFocused is true leaves only ClassnameIsFocused
        /// set.
        /// </summary>
        public bool NameIsFocused {
        get{ return mNameIsFocused; } 
        [param: In]
        set
        {
            // Must run before the assignment below, or clearFocus would reset the flag that is
            // being set.
            clearFocus();
            mNameIsFocused = value;
            RaiseNonRPSPropertyChanged("NameIsFocused");
        }
        }

        public bool ClassnameIsFocused {
        get{ return mClassnameIsFocused; } 
        [param: In]
        set
        {
            clearFocus();
            mClassnameIsFocused = value;
            RaiseNonRPSPropertyChanged("ClassnameIsFocused");
        }
        }

        public bool AssemblyIsFocused {
        get{ return mAssemblyIsFocused; } 
        [param: In]
        set
        {
            clearFocus();
            mAssemblyIsFocused = value;
            RaiseNonRPSPropertyChanged("AssemblyIsFocused");
        }
        }

        public bool FullyqualifiednameIsFocused {
        get{ return mFullyqualifiednameIsFocused; } 
        [param: In]
        set
        {
            clearFocus();
            mFullyqualifiednameIsFocused = value;
            RaiseNonRPSPropertyChanged("FullyqualifiednameIsFocused");
        }
        }

        public bool ReturntypeIsFocused {
        get{ return mReturntypeIsFocused; } 
        [param: In]
        set
        {
            clearFocus();
            mReturntypeIsFocused = value;
            RaiseNonRPSPropertyChanged("ReturntypeIsFocused");
        }
        }

        public bool NameIsReadOnly {
        get
        { return GetFieldReadOnlyState(1);} 
        [param: In]
        set 
        {
            SetFieldReadOnlyState(1, value);
            RaiseNonRPSPropertyChanged("NameIsReadOnly"); 
        }
        }

        public bool ClassnameIsReadOnly {
        get
        { return GetFieldReadOnlyState(2);} 
        [param: In]
        set 
        {
            SetFieldReadOnlyState(2, value);
            RaiseNonRPSPropertyChanged("ClassnameIsReadOnly"); 
        }
        }

        public bool AssemblyIsReadOnly {
        get
        { return GetFieldReadOnlyState(3);} 
        [param: In]
        set 
        {
            SetFieldReadOnlyState(3, value);
            RaiseNonRPSPropertyChanged("AssemblyIsReadOnly"); 
        }
        }

        public bool FullyqualifiednameIsReadOnly {
        get
        { return GetFieldReadOnlyState(4);} 
        [param: In]
        set 
        {
            SetFieldReadOnlyState(4, value);
            RaiseNonRPSPropertyChanged("FullyqualifiednameIsReadOnly"); 
        }
        }

        public bool ReturntypeIsReadOnly {
        get
        { return GetFieldReadOnlyState(5);} 
        [param: In]
        set 
        {
            SetFieldReadOnlyState(5, value);
            RaiseNonRPSPropertyChanged("ReturntypeIsReadOnly"); 
        }
        }

        /// <summary>
        /// Turns off every focus flag that is set by going through the public setters, so each
        /// change is also announced.
        /// </summary>
        private void clearFocus( )
        {
            // The setters called below call clearFocus again; this check makes those nested calls
            // return at once instead of recursing.
            if (doingClearFocus == false)
            {
                doingClearFocus = true;

                if (NameIsFocused == true)
                {
                    NameIsFocused = false;
                }

                if (ClassnameIsFocused == true)
                {
                    ClassnameIsFocused = false;
                }

                if (AssemblyIsFocused == true)
                {
                    AssemblyIsFocused = false;
                }

                if (FullyqualifiednameIsFocused == true)
                {
                    FullyqualifiednameIsFocused = false;
                }

                if (ReturntypeIsFocused == true)
                {
                    ReturntypeIsFocused = false;
                }

                // Lowered only after all five flags are handled, so the next top-level focus
                // change can clear again.
                doingClearFocus = false;
            }
        }

        /// <summary>
        /// Records an error text for a field, then raises a change under that field's name so
        /// bindings show it.
        /// </summary>
        public void FieldErrorDetails([In] string fldName, [In] string errorText)
        {
            setErrorDetails(fldName, errorText);
            RaisePropertyChanged(fldName);
        }

        /// <summary>
        /// Clears the field's error state and raises a change so bindings stop showing an error.
        /// </summary>
        public void FieldValidDetails([In] string fldName)
        {
            SetFieldValid(fldName);
            RaisePropertyChanged(fldName);
        }

        /// <summary>
        /// Comparison function which takes sortBy field / sort direction and automatically does the required sorting
        /// </summary>
        public override int CompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
        {
            // Compares one named column of two instances, which both must be Routine_Data or the
            // casts throw; column names are the property names, such as "Name", and any other name
            // goes to CustomCompareObjects.
            int result;
            switch (colName)
            {
                case "Name":
                    // Compares the trimmed values returned by the getters, so trailing blanks do
                    // not make two values differ.
                    if (((Routine_Data)obj1).Name == ((Routine_Data)obj2).Name)
                        result = 0;
                    else if (((Routine_Data)obj1).Name > ((Routine_Data)obj2).Name)
                    {
                        // When obj1's value is greater, Ascending gives -1 and any other order
                        // gives 1; when it is smaller the signs are swapped, so Descending gives
                        // -1 and any other order gives 1.
                        if (sortDir == SynergySortOrder.Ascending)
                            result = -1;
                        else
                            result = 1;
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Descending)
                            result = -1;
                        else
                            result = 1;
                    }
                    break;
                case "Classname":
                    if (((Routine_Data)obj1).Classname == ((Routine_Data)obj2).Classname)
                        result = 0;
                    else if (((Routine_Data)obj1).Classname > ((Routine_Data)obj2).Classname)
                    {
                        if (sortDir == SynergySortOrder.Ascending)
                            result = -1;
                        else
                            result = 1;
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Descending)
                            result = -1;
                        else
                            result = 1;
                    }
                    break;
                case "Assembly":
                    if (((Routine_Data)obj1).Assembly == ((Routine_Data)obj2).Assembly)
                        result = 0;
                    else if (((Routine_Data)obj1).Assembly > ((Routine_Data)obj2).Assembly)
                    {
                        if (sortDir == SynergySortOrder.Ascending)
                            result = -1;
                        else
                            result = 1;
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Descending)
                            result = -1;
                        else
                            result = 1;
                    }
                    break;
                case "Fullyqualifiedname":
                    if (((Routine_Data)obj1).Fullyqualifiedname == ((Routine_Data)obj2).Fullyqualifiedname)
                        result = 0;
                    else if (((Routine_Data)obj1).Fullyqualifiedname > ((Routine_Data)obj2).Fullyqualifiedname)
                    {
                        if (sortDir == SynergySortOrder.Ascending)
                            result = -1;
                        else
                            result = 1;
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Descending)
                            result = -1;
                        else
                            result = 1;
                    }
                    break;
                case "Returntype":
                    if (((Routine_Data)obj1).Returntype == ((Routine_Data)obj2).Returntype)
                        result = 0;
                    else if (((Routine_Data)obj1).Returntype > ((Routine_Data)obj2).Returntype)
                    {
                        if (sortDir == SynergySortOrder.Ascending)
                            result = -1;
                        else
                            result = 1;
                    }
                    else
                    {
                        if (sortDir == SynergySortOrder.Descending)
                            result = -1;
                        else
                            result = 1;
                    }
                    break;
                // Column names that are not one of the five properties are handled by
                // CustomCompareObjects.
                default:
                    result = CustomCompareObjects(obj1, obj2, colName, sortDir);
                    break;
            }
            return result;
        }
        /// <summary>
        /// This property returns the record's fields serialized as bytes, for sending the data as JSON.
        /// </summary>
        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get
            {
                // Turns each alpha field into a .NET string and packs the five strings in a fixed
                // order; byteArrayToStructure reads them back in the same order.
                var retval = new clsstrRoutine();
                retval.csName = (string)mAlphaConveter.Convert((AlphaDesc)Handle.View.routine_main.str_name.ValueCopy(), null, null, null);
                retval.csClassname = (string)mAlphaConveter.Convert((AlphaDesc)Handle.View.routine_main.str_classname.ValueCopy(), null, null, null);
                retval.csAssembly = (string)mAlphaConveter.Convert((AlphaDesc)Handle.View.routine_main.str_assembly.ValueCopy(), null, null, null);
                retval.csFullyqualifiedname = (string)mAlphaConveter.Convert((AlphaDesc)Handle.View.routine_main.str_fullyqualifiedname.ValueCopy(), null, null, null);
                retval.csReturntype = (string)mAlphaConveter.Convert((AlphaDesc)Handle.View.routine_main.str_returntype.ValueCopy(), null, null, null);
                // For example, with Name "Add" and the other four fields empty, the result is 1
                // length byte and 3 text bytes, then four zero length bytes, for 8 bytes in all.
                return structureToByteArray(retval);
            }
            [param: In]
            set
            {
                // Unpacks the five strings and stores each back into its record field through the
                // alpha converter; a short or malformed array makes ReadString throw partway,
                // after earlier fields may already have been stored.
                var initStructure = byteArrayToStructure(value);
                Handle.View.routine_main.str_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(initStructure.csName, null, null, null));
                Handle.View.routine_main.str_classname.Store((AlphaDesc)mAlphaConveter.ConvertBack(initStructure.csClassname, null, null, null));
                Handle.View.routine_main.str_assembly.Store((AlphaDesc)mAlphaConveter.ConvertBack(initStructure.csAssembly, null, null, null));
                Handle.View.routine_main.str_fullyqualifiedname.Store((AlphaDesc)mAlphaConveter.ConvertBack(initStructure.csFullyqualifiedname, null, null, null));
                Handle.View.routine_main.str_returntype.Store((AlphaDesc)mAlphaConveter.ConvertBack(initStructure.csReturntype, null, null, null));
            }
        }

        //write the structure's strings to a managed byte()
        private static byte[] structureToByteArray([In] clsstrRoutine tmpSTRUCT)
        {
            // BinaryWriter.Write(string) writes a 7-bit encoded length prefix and then UTF-8
            // bytes, so each field takes only its actual length rather than its fixed record
            // width.
            BinaryWriter binWriter;
            using (var msFixed = new System.IO.MemoryStream())
            {
                binWriter = new BinaryWriter(msFixed);
                // The write order must match the read order in byteArrayToStructure, or each field
                // would be read into the wrong member.
                binWriter.Write(tmpSTRUCT.csName);
                binWriter.Write(tmpSTRUCT.csClassname);
                binWriter.Write(tmpSTRUCT.csAssembly);
                binWriter.Write(tmpSTRUCT.csFullyqualifiedname);
                binWriter.Write(tmpSTRUCT.csReturntype);
                return msFixed.ToArray();
            }
        }

        //marhsal from managed byte() to structure
        private static clsstrRoutine byteArrayToStructure([In] byte[] bytearray)
        {
            // Reads the length-prefixed strings in the order structureToByteArray wrote them.
            BinaryReader binReader;
            var tmpSTRUCT = new clsstrRoutine();
            using (var msFixed = new System.IO.MemoryStream(bytearray))
            {
                binReader = new BinaryReader(msFixed);
                // Each ReadString reads its length prefix first, so the five calls walk the array
                // from front to back.
                tmpSTRUCT.csName = binReader.ReadString();
                tmpSTRUCT.csClassname = binReader.ReadString();
                tmpSTRUCT.csAssembly = binReader.ReadString();
                tmpSTRUCT.csFullyqualifiedname = binReader.ReadString();
                tmpSTRUCT.csReturntype = binReader.ReadString();
                return tmpSTRUCT;
            }
        }

        /// <summary>
        /// Reports the fixed record length, the same 800 bytes that AllocateRecord allocates.
        /// </summary>
        public override int StructureSize
        {
            get { return 800; }
        }

        /// <summary>
        /// Allocates the unmanaged block and clears it by assigning a default RecordBlock over the
        /// whole 800 bytes, so fields do not start with leftover memory.
        /// </summary>
        private void AllocateRecord()
        {
            RecordPointer = SysRoutines.malloc2(800);
            // MakeRef gives a reference to a RecordBlock at RecordPointer, so this assignment
            // writes straight into the new block.
            SysUtil2.MakeRef<RecordBlock>(RecordPointer) = default(RecordBlock);
        }

        /// <summary>
        /// Releases the unmanaged block with the same size that was allocated; Handle must not be
        /// used after this runs.
        /// </summary>
        ~Routine_Data()
        {
            SysRoutines.free2(RecordPointer, 800);
        }

        /// <summary>
        /// Structure that maps to the variable length fields in the .NET serialized record
        /// that mimics the Synergy structure, and has a string corresponding to the alpha fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 40)]
        private struct clsstrRoutine
        {
            /// <summary>
            /// Holds the five field values as .NET strings while the record is packed to or
            /// unpacked from bytes, in the same order as the record fields.
            /// </summary>
            public string csName;
            public string csClassname;
            public string csAssembly;
            public string csFullyqualifiedname;
            public string csReturntype;
        }

        [SynRecord(md = -2147483648, sz = 800, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Routine_Data.#1")]
        public sealed class RecordView
        {
            /// <summary>
            /// Typed access to the single record layout, which starts at offset 0 and covers the
            /// whole block.
            /// </summary>
            [SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRRoutine", ac = 1)]
            public RoutineRecord routine_main;

            /// <summary>
            /// Builds the typed field accessor over the layout passed by reference, so reads and
            /// writes through the view reach the unmanaged block.
            /// </summary>
            public RecordView(ref RecordLayout ptr)
            {
                routine_main = new RoutineRecord(ref ptr.routine_main);
            }
        }

        /// <summary>
        /// Ties a RecordView to a RecordBlock so the object can reach its fields through
        /// Handle.View.
        /// </summary>
        public sealed class RecordHandle
        {
            public RecordView View;

            /// <summary>
            /// Passes the block's inner layout down by reference to the view it creates.
            /// </summary>
            public RecordHandle(ref RecordBlock block)
            {
                View = new RecordView(ref block.Layout);
            }
        }

        /// <summary>
        /// Explicit layout fixes the size at 800 bytes with the buffer at offset 0, matching
        /// RPSStructureSize and the field position table.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 800)]
        [SynRecord(md = -2147483648, sz = 800, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Routine_Data.#1")]
        public struct RecordLayout
        {
            /// <summary>
            /// The record buffer starts at the first byte of the layout.
            /// </summary>
            [FieldOffset(0)]
            public RoutineBuffer routine_main;
        }

        /// <summary>
        /// Outer 800-byte wrapper that AllocateRecord clears and RecordHandle reads, with Layout at
        /// offset 0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 800)]
        public struct RecordBlock
        {
            [FieldOffset(0)]
            public RecordLayout Layout;
        }
        #endregion Static Member fields
    }
}
