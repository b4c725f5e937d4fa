/*
 * Keeps one parameter record (a name, a type and an is-returned flag) in a fixed 204-byte layout
 * in unmanaged memory, and exposes it as a bindable data object. Each instance allocates and
 * zeroes a 208-byte block, then reaches it through ParameterRecordHolder, whose view maps the
 * block's buffer onto a StrParameter. Properties read and write that buffer directly, validate the
 * changed field by number (1 Name, 2 Type, 3 Isreturned) and raise change notifications. Field
 * metadata, names and headings are built once in the static constructor and shared by all
 * instances. The record can also be set or read whole as a string, or turned into a
 * length-prefixed binary form for JSON.
 */
using Microsoft.ServiceBus;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Synergex.SynergyDE;
using Symphony.Conductor;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Reflection;
using System.Net.Http;
using System.Linq;

namespace Symphony.Harmony.Model
{
    #region Parameter Class
    #region Data Class
    /// <summary>
    /// OptIn means Json.NET serializes only members marked JsonProperty; in this class that is
    /// SerializableSynergyRecord alone.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class Parameter_Data : DataObjectBase
    {
        #region Internal variable definitions
        /// <summary>
        /// Filled by the static constructor with the reflected SerializableSynergyRecord property,
        /// so it holds one entry per class, not one per instance.
        /// </summary>
        public static List<MemberInfo> SynergyMemberInfo;
        /// <summary>
        /// Guards OriginalSynergyRecord: the SynergyRecord setter copies its value there only while
        /// this is false, then sets it to true, so only the first whole-record assignment after it
        /// drops to false is kept.
        /// </summary>
        private bool mDoneSynergyRecordValue = false;
        /// <summary>
        /// Converters are created per instance by CreateConverters, and they stay null until it
        /// runs; SerializableSynergyRecord uses mAlphaConveter and needs it to exist.
        /// </summary>
        private SynergyDecimalDateConverter mDateConveter = null;
        private SynergyAlphaConverter mAlphaConveter = null;
        private SynergyDecimalConverter mDecimalConveter = null;
        private SynergyImpliedDecimalConverter mImpliedDecimalConveter = null;
        private SynergyIntConverter mIntegerConveter = null;
        private SynergyAlphaYNConverter mAlphaYNConveter = null;
        /// <summary>
        /// These four collections are static, so every instance points at the same lists through
        /// configureFieldInfo and setFieldNames; a change made through one instance shows in all of
        /// them.
        /// </summary>
        private static List<BaseFieldInformation> mStaticFieldList;
        private static Dictionary<string, int> mStaticFieldDictionary;
        private static List<string> mStaticFieldNameList;
        private static List<string> mStaticFieldHeadingList;
        #endregion
        #region Class-specific constructors
        #region "Standard" constructors
        /// <summary>
        /// Runs once, before the first instance is made, so the shared field tables are ready by
        /// the time any constructor calls configureFieldInfo.
        /// </summary>
        static Parameter_Data()
        {
            // Sets RPSStructureName to "PARAMETER" and RPSStructureSize to 204.
            InitRpsStructure(0, 56, 3);

            // GetRuntimeProperty looks up the public SerializableSynergyRecord property by name,
            // so renaming that property would leave a null in this list.
            SynergyMemberInfo = new List<MemberInfo>()
            {
                typeof(Parameter_Data).GetRuntimeProperty("SerializableSynergyRecord")
            };
            
            mStaticFieldList = new List<BaseFieldInformation>();
            mStaticFieldDictionary = new Dictionary<string,int>();
            mStaticFieldNameList = new List<string>();
            mStaticFieldHeadingList = new List<string>();

            // Read as one-based positions with lengths, the three entries cover 1–100, 101–200 and
            // 201–204, which adds up to the 204 that StructureSize returns.
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NAME","Name", "", "", "","NAME",1,100,0,0,0,0,"ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "TYPE","Type", "", "", "","TYPE",101,100,0,0,0,0,"ALPHA",false,0,0);
            staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "ISRETURNED","Isreturned", "", "", "","ISRETURNED",201,4,0,0,0,0,"BOOLEAN",false,0,0);
            // The display names and headings are added in the same order as the field entries, so
            // index 0 is Name, 1 is Type and 2 is Isreturned in every list.
            mStaticFieldNameList.Add("Name");
            mStaticFieldHeadingList.Add("Parameter name");
            mStaticFieldNameList.Add("Type");
            mStaticFieldHeadingList.Add("Type");
            mStaticFieldNameList.Add("Isreturned");
            mStaticFieldHeadingList.Add("Is returned?");
        }

        /// <summary>
        /// Creates the value converters used by this class.
        /// </summary>
        public void CreateConverters(int pos, int len, int flg)
        {
            // Each call replaces all six converter instances; the pos, len and flg arguments play
            // no part in this body.
            mDateConveter = new SynergyDecimalDateConverter();
            mAlphaConveter = new SynergyAlphaConverter();
            mDecimalConveter = new SynergyDecimalConverter();
            mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
            mIntegerConveter = new SynergyIntConverter();
            mAlphaYNConveter = new SynergyAlphaYNConverter();
        }

        /// <summary>
        /// Builds an empty, new record: it allocates storage, attaches the shared field tables,
        /// then resets the buffer through InitData.
        /// </summary>
        public Parameter_Data()
        {
            // A zero pointer means no unmanaged block is attached yet; the allocation, the holder
            // and the converters are set up together, only in that case.
            if (RecordPointer == 0)
            {
                mallocRPS();
                // The holder and its view keep a reference into the block that RecordPointer
                // addresses, so the block has to stay allocated for as long as the holder is used.
                RecordHolder = new ParameterRecordHolder(ref SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer));
                CreateConverters(0, 208, 3);
            }
            // Raised to true while InitData runs, then lowered again, so the first later
            // SynergyRecord assignment is the one captured as OriginalSynergyRecord.
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            configureFieldInfo();
            setFieldNames();
            // InitData raises PropertyChanged for all properties, so it has to come after the
            // field tables are configured.
            InitData();
            mDoneSynergyRecordValue = false;
            // The constructors differ only in where the record comes from and whether notifyUI is
            // applied; every one of them ends with extendedConstructor.
            extendedConstructor();
        }

        /// <summary>
        /// Loads the record from a string, which is stored into the buffer as is, with no
        /// validation and no change notification.
        /// </summary>
        public Parameter_Data([In] String synRec)
        {
            if (RecordPointer == 0)
            {
                mallocRPS();
                RecordHolder = new ParameterRecordHolder(ref SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer));
                CreateConverters(0, 208, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            // A loaded record is not new; mDoneSynergyRecordValue stays true here, so later
            // SynergyRecord assignments never overwrite OriginalSynergyRecord.
            mIsNew = false;
            configureFieldInfo();
            setFieldNames();

            // Stores the string straight into the structure view and skips the SynergyRecord
            // setter, so fields are neither marked valid nor validated.
            RecordHolder.View.parameter_main.parameter_s.Store(synRec);
            extendedConstructor();
        }

        /// <summary>
        /// Loads the record from an existing structure wrapper, whose contents are assigned into
        /// this object's own buffer.
        /// </summary>
        public Parameter_Data([In] [SynLoad(tp = 44, tn="Symphony.Harmony.Model.STRParameter")]Gen_Couple<ParameterStructure, StrParameter> synRec)
        {
            if (RecordPointer == 0)
            {
                mallocRPS();
                RecordHolder = new ParameterRecordHolder(ref SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer));
                CreateConverters(0, 208, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            mIsNew = false;
            configureFieldInfo();
            setFieldNames();

            // Assign copies from synRec.wrapper into the view backed by this instance's unmanaged
            // block.
            RecordHolder.View.parameter_main.Assign(synRec.wrapper);
            extendedConstructor();
        }

        /// <summary>
        /// Same as the string constructor, but sets ObjectRaisesPropertyChanged from notifyUI
        /// before the record is stored.
        /// </summary>
        public Parameter_Data([In] String synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == 0)
            {
                mallocRPS();
                RecordHolder = new ParameterRecordHolder(ref SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer));
                CreateConverters(0, 208, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            // Set before any data is stored, so the notification mode is already in force for
            // every later property change.
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            configureFieldInfo();
            setFieldNames();

            RecordHolder.View.parameter_main.parameter_s.Store(synRec);
            extendedConstructor();
        }

        /// <summary>
        /// Same as the wrapper constructor, with ObjectRaisesPropertyChanged set from notifyUI
        /// first.
        /// </summary>
        public Parameter_Data([In] [SynLoad(tp = 44, tn="Symphony.Harmony.Model.STRParameter")]Gen_Couple<ParameterStructure, StrParameter> synRec, [In] DataObjectNotificationState notifyUI)
        {
            if (RecordPointer == 0)
            {
                mallocRPS();
                RecordHolder = new ParameterRecordHolder(ref SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer));
                CreateConverters(0, 208, 3);
            }
            mDoneSynergyRecordValue = true;
            doingClearFocus = false;
            ObjectRaisesPropertyChanged = notifyUI;
            mIsNew = false;
            configureFieldInfo();
            setFieldNames();

            RecordHolder.View.parameter_main.Assign(synRec.wrapper);
            extendedConstructor();
        }
        #endregion
        /// <summary>
        /// Configures the field information for this particular class.
        /// </summary> 
        private void configureFieldInfo()
        {
            // Points the instance at the shared static tables; nothing is copied.
            mfieldArray = mStaticFieldList;
            mfieldDictionary = mStaticFieldDictionary;
        }
        /// <summary>
        /// Configures the names of our fields for XAML binding.
        /// </summary> 
        private void setFieldNames()
        {
            // Shares the static name and heading lists with the base class for XAML binding.
            mFieldNames = mStaticFieldNameList;
            mFieldHeadings = mStaticFieldHeadingList;
        }
        #endregion 

        #region Public properties
        /// <summary>
        /// Name
        /// </summary>
        [SynLoad(tp = 1)]
        public AlphaDesc Name
        {
            // The getter trims the stored fixed-length alpha field and returns a value copy, so
            // changing the returned descriptor leaves the buffer as it was.
            [SynLoad(tp = 1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(RecordHolder.View.parameter_main.str_name).ValueCopy(); }
            [param:In]
            [param:SynLoad(tp = 1)]
            set
            {
                // Only a differing value is stored, so assigning the same text raises no
                // validation and no PropertyChanged.
                if(AlphaDesc.op_NES(RecordHolder.View.parameter_main.str_name, value))
                {
                    RecordHolder.View.parameter_main.str_name.Store(value);
                    // The number matches Name's position in the field tables and in
                    // SetFieldFocusFlag.
                    ValidateEnteredData( 1 );
                    RaisePropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Type
        /// </summary>
        [SynLoad(tp = 1)]
        public AlphaDesc Type
        {
            [SynLoad(tp = 1)]
            get { return (AlphaDesc)SysRoutines.f_atrim(RecordHolder.View.parameter_main.str_type).ValueCopy(); }
            [param:In]
            [param:SynLoad(tp = 1)]
            set
            {
                if(AlphaDesc.op_NES(RecordHolder.View.parameter_main.str_type, value))
                {
                    RecordHolder.View.parameter_main.str_type.Store(value);
                    ValidateEnteredData( 2 );
                    RaisePropertyChanged("Type");
                }
            }
        }
        /// <summary>
        /// Isreturned
        /// </summary>
        public bool Isreturned
        {
            // Reads the flag straight from the buffer by reinterpreting RecordPointer, without
            // going through the view.
            get { return SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer).Buffer.parameter_main.str_isreturned; }
            [param:In] 
            set
            {
                bool _doset=true;
                // An unchanged value leaves _doset false and skips the store, validation and
                // notification.
                if (SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer).Buffer.parameter_main.str_isreturned == value)
                {
                    _doset = false;
                }
                if (_doset)
                {
                    SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer).Buffer.parameter_main.str_isreturned = value;
                    // Field number 3 matches Isreturned in the field tables.
                    ValidateEnteredData( 3 );
                    RaisePropertyChanged("Isreturned");
                }
            }
        }
        #endregion 


        #region Public methods / properties
        /// <summary>
        /// Gets/Sets the data record.
        /// </summary>
        public override String SynergyRecord
        {
            // Returns the whole record as a string, taken from the structure view.
            get { 
                return RecordHolder.View.parameter_main.parameter_s.ToString();
            }

            [param:In]
            set
            {
                // Only the first assignment after the flag is cleared is saved as
                // OriginalSynergyRecord.
                if (!mDoneSynergyRecordValue)
                {
                    OriginalSynergyRecord = value;
                }

                mDoneSynergyRecordValue = true;
                setUsed();
                // The whole record is replaced at once; the per-field setters are not used, so
                // their equality checks do not apply here.
                RecordHolder.View.parameter_main.parameter_s.Store(value);
                SetFieldValid("Name");
                // Each field is marked valid first and validated only when mValidateSynergyData is
                // set, so with validation off every field ends up marked valid.
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(1);
                } 
                SetFieldValid("Type");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(2);
                } 
                SetFieldValid("Isreturned");
                if (mValidateSynergyData)
                {
                    ValidateEnteredData(3);
                } 
                // A null property name tells binding clients that all properties changed, then the
                // record-changed event follows.
                RaisePropertyChanged(null);        
                RaiseSynergyRecordChanged();
            }
        }
        /// <summary>
        /// Initiate or reset data fields and temporary processing variables.
        /// </summary>
        public override void InitData()
        {
            // Resets the whole 204-byte record through the view, then notifies all bindings before
            // the base class resets its own state.
            RecordHolder.View.parameter_main.InitRecord(0, 204, 3);
            RaisePropertyChanged(null);
            base.InitData();
        }

        /// <summary>
        /// Runs validation on all three fields in field-number order and raises a change for each
        /// one, whether its value changed or not.
        /// </summary>
        public override void InitialValidateData()
        {
            ValidateEnteredData(1);
            RaisePropertyChanged("Name");
            ValidateEnteredData(2);
            RaisePropertyChanged("Type");
            ValidateEnteredData(3);
            RaisePropertyChanged("Isreturned");
        }

        /// <summary>
        /// Matches upper-case field names exactly, since C# string equality is case-sensitive:
        /// "Name" selects nothing and sets mCurrentField to 0.
        /// </summary>
        public override void SetFieldFocusFlag([In] String fieldName)
        {
            if (fieldName == "NAME")
            {
                mCurrentField = 1;
            }
            else if (fieldName == "TYPE")
            {
                mCurrentField = 2;
            }
            else if (fieldName == "ISRETURNED")
            {
                mCurrentField = 3;
            }
            else mCurrentField = 0;
            // Raised in every case, including the reset to 0, so bindings to CurrentFieldInfo
            // refresh.
            RaisePropertyChanged("CurrentFieldInfo");
        }
        /// <summary>
        /// This property supports XAML data-binding.
        /// </summary>
        public string CurrentFieldInfo
        {
            get
            {
                // Every field number, known or not, returns an empty string.
                switch (mCurrentField)
                {
                    case 1: 
                    {
                        return "";
                    }
                    case 2: 
                    {
                        return "";
                    }
                    case 3: 
                    {
                        return "";
                    }
                    case 0:
                    default:
                    {
                        return "";
                    }
                }
            }
        }
        /// <summary>
        /// XAML binding for Enable/Disable status of Name 
        /// </summary>
        public Boolean NameIsEnabled
        {
            get
            {
                // Enabled state is held by the base class under the field number, 1 for Name.
                return GetFieldEnabledState(1);
            }

            [param:In]
            set
            {
               SetFieldEnabledState(1,value);
               // Raised through the non-RPS path because this state is not part of the record
               // buffer.
               RaiseNonRPSPropertyChanged("NameIsEnabled");
            }
        }
        /// <summary>
        /// XAML binding for Enable/Disable status of Type 
        /// </summary>
        public Boolean TypeIsEnabled
        {
            get
            {
                return GetFieldEnabledState(2);
            }

            [param:In]
            set
            {
               SetFieldEnabledState(2,value);
               RaiseNonRPSPropertyChanged("TypeIsEnabled");
            }
        }
        /// <summary>
        /// XAML binding for Enable/Disable status of Isreturned 
        /// </summary>
        public Boolean IsreturnedIsEnabled
        {
            get
            {
                return GetFieldEnabledState(3);
            }

            [param:In]
            set
            {
               SetFieldEnabledState(3,value);
               RaiseNonRPSPropertyChanged("IsreturnedIsEnabled");
            }
        }
        /// <summary>
        /// XAML binding for Focus state Name 
        /// </summary>
        private Boolean mNameIsFocused;
        /// <summary>
        /// Setting any focus flag, to true or false, first clears the other flags, so after a set
        /// at most one of the three is true.
        /// </summary>
        public Boolean NameIsFocused
        {
            get
            {
                return mNameIsFocused;
            }
            [param:In]
            set
            {
                // Example: with TypeIsFocused true, setting NameIsFocused true makes clearFocus
                // set TypeIsFocused false and raise its change, and then Name's flag is set.
                clearFocus();
                mNameIsFocused = value;
                RaiseNonRPSPropertyChanged("NameIsFocused");
            }
        }
        /// <summary>
        /// XAML binding for Focus state Type 
        /// </summary>
        private Boolean mTypeIsFocused;
        public Boolean TypeIsFocused
        {
            get
            {
                return mTypeIsFocused;
            }
            [param:In]
            set
            {
                clearFocus();
                mTypeIsFocused = value;
                RaiseNonRPSPropertyChanged("TypeIsFocused");
            }
        }
        /// <summary>
        /// XAML binding for Focus state Isreturned 
        /// </summary>
        private Boolean mIsreturnedIsFocused;
        public Boolean IsreturnedIsFocused
        {
            get
            {
                return mIsreturnedIsFocused;
            }
            [param:In]
            set
            {
                clearFocus();
                mIsreturnedIsFocused = value;
                RaiseNonRPSPropertyChanged("IsreturnedIsFocused");
            }
        }
        /// <summary>
        /// Set while clearFocus runs, so the nested focus setters it triggers return at once
        /// instead of recursing.
        /// </summary>
        private Boolean doingClearFocus;






        /// <summary>
        /// XAML binding for ReadOnly state Name 
        /// </summary>
        public Boolean NameIsReadOnly
        {
            get
            {
                return GetFieldReadOnlyState(1);
            }
            [param:In]
            set
            {
                SetFieldReadOnlyState(1, value);
                RaiseNonRPSPropertyChanged("NameIsReadOnly");
            }
        }
        /// <summary>
        /// XAML binding for ReadOnly state Type 
        /// </summary>
        public Boolean TypeIsReadOnly
        {
            get
            {
                return GetFieldReadOnlyState(2);
            }
            [param:In]
            set
            {
                SetFieldReadOnlyState(2, value);
                RaiseNonRPSPropertyChanged("TypeIsReadOnly");
            }
        }
        /// <summary>
        /// XAML binding for ReadOnly state Isreturned 
        /// </summary>
        public Boolean IsreturnedIsReadOnly
        {
            get
            {
                return GetFieldReadOnlyState(3);
            }
            [param:In]
            set
            {
                SetFieldReadOnlyState(3, value);
                RaiseNonRPSPropertyChanged("IsreturnedIsReadOnly");
            }
        }
        /// <summary>
        /// Each nested setter calls clearFocus again; the doingClearFocus check turns those calls
        /// into no-ops, and the flag is cleared once all three are done.
        /// </summary>
        private void clearFocus()
        {
            if (!doingClearFocus)
            {
                doingClearFocus = true;
                if (NameIsFocused)
                {
                    NameIsFocused = false;
                }
                if (TypeIsFocused)
                {
                    TypeIsFocused = false;
                }
                if (IsreturnedIsFocused)
                {
                    IsreturnedIsFocused = false;
                }
                doingClearFocus = false;
            }
        }
        /// <summary>
        /// Sets an error flag and text on the specified field.
        /// </summary>
        /// <param name="fldName">Field name to set error details on.</param>
        /// <param name="errorText">Text that describes the error.</param>
        public void FieldErrorDetails([In] String fldName, [In] String errorText)
        {
            // Raising a change on the field name lets bound controls re-read the field's error
            // state.
            setErrorDetails(fldName, errorText);
            RaisePropertyChanged(fldName);
        }
        /// <summary>
        /// Clear the error condition on the specified field.
        /// </summary>
        /// <param name="fldName">Field name to be marked valid.</param>
        public void FieldValidDetails([In] String fldName)
        {
            // Clears the field's error through the base class and notifies bindings for that
            // field.
            SetFieldValid(fldName);
            RaisePropertyChanged(fldName);
        }
        /// <summary>
        /// This is a delegate method to compare to objects for list sorting on the UI.
        /// </summary>
        /// <param name="obj1">This is the calling object we are going to compare to</param>
        /// <param name="obj2">This is the object we are going to compare against this bject</param>
        /// <param name = "colName">This is the column name was clicked that needs the sort capabilities.</param>
        /// <returns>0 if equal -1 object 1 is greater and 1 object 2 is greater.</returns>
        public override int CompareObjects([In] Object obj1, [In] Object obj2, [In] String colName, [In] SynergySortOrder sortDir)
        {
            // Both objects are cast to Parameter_Data, so any other type throws
            // InvalidCastException.
            var compareResult = 0;
            // With Ascending, a greater obj1 gives -1 and a smaller one gives 1; Descending
            // reverses both, and equal values give 0.
            if(colName == "Name")
            {
                if(((Parameter_Data)obj1).Name == ((Parameter_Data)obj2).Name)
                {
                    compareResult = 0;
                }
                else if(((Parameter_Data)obj1).Name > ((Parameter_Data)obj2).Name)
                {
                    // For Name and Type, the greater-than test uses AlphaDesc's operator on the
                    // trimmed values from the getters.
                    if(sortDir == SynergySortOrder.Ascending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
                else
                {
                    if(sortDir == SynergySortOrder.Descending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
            }
            else if(colName == "Type")
            {
                if(((Parameter_Data)obj1).Type == ((Parameter_Data)obj2).Type)
                {
                    compareResult = 0;
                }
                else if(((Parameter_Data)obj1).Type > ((Parameter_Data)obj2).Type)
                {
                    if(sortDir == SynergySortOrder.Ascending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
                else
                {
                    if(sortDir == SynergySortOrder.Descending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
            }
            else if(colName == "Isreturned")
            {
                // For Isreturned, true counts as greater than false, so with Ascending (true,
                // false) gives -1 and (false, true) gives 1.
                if(((Parameter_Data)obj1).Isreturned == ((Parameter_Data)obj2).Isreturned)
                {
                    compareResult = 0;
                }
                else if(((Parameter_Data)obj1).Isreturned == true && ((Parameter_Data)obj2).Isreturned == false)
                {
                    if(sortDir == SynergySortOrder.Ascending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
                else
                {
                    if(sortDir == SynergySortOrder.Descending)
                    {
                        compareResult = -1;
                    }
                    else
                    {
                        compareResult = 1;
                    }
                }
            }
            else
            {
                // A column name outside the three fields is passed on to CustomCompareObjects
                // along with the sort direction.
                compareResult = CustomCompareObjects(obj1, obj2, colName, sortDir);
            }
            return compareResult;
        }
        #endregion

        #region JSON support
        /// <summary>
        /// Json.NET writes a byte array as a base64 string, so this binary form travels as one JSON
        /// value.
        /// </summary>
        [JsonProperty]
        public byte[] SerializableSynergyRecord
        {
            get
            {
                // The struct only gathers values; the bytes come from the BinaryWriter calls, not
                // from its declared layout.
                var tmpSTRUCT = new clsstrParameter();
                {
                    // Copies the fields as value copies so that converting them leaves the buffer
                    // untouched; this needs CreateConverters to have run.
                    tmpSTRUCT.csName = (String)mAlphaConveter.Convert((AlphaDesc)RecordHolder.View.parameter_main.str_name.ValueCopy(), null, null, null);
                    tmpSTRUCT.csType = (String)mAlphaConveter.Convert((AlphaDesc)RecordHolder.View.parameter_main.str_type.ValueCopy(), null, null, null);
                    tmpSTRUCT.csIsreturned = SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer).Buffer.parameter_main.str_isreturned;
                }
                // The result holds two length-prefixed strings followed by the flag written as the
                // string "True" or "False".
                return structureToByteArray(tmpSTRUCT);
            }

            [param:In]
            set
            {
                // Fails with the reader's exceptions if the bytes are truncated or the flag string
                // is not a Boolean literal.
                clsstrParameter tmpSTRUCT = byteArrayToStructure(value);

                RecordHolder.View.parameter_main.str_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csName, null, null, null));
                RecordHolder.View.parameter_main.str_type.Store((AlphaDesc)mAlphaConveter.ConvertBack(tmpSTRUCT.csType, null, null, null));
                // The fields are stored directly, so this setter neither validates them nor raises
                // change notifications.
                SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer).Buffer.parameter_main.str_isreturned = tmpSTRUCT.csIsreturned;
            }
        }

        /// <summary>
        /// The fixed size and sequential layout do not matter in this class, since the struct is
        /// never marshalled here; it is read and written field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size=24)]
        private struct clsstrParameter
        {
            public String csName;
            public String csType;
            public bool csIsreturned;
        }

        /// <summary>
        /// Writes the fields in the order name, type, flag; byteArrayToStructure has to read them
        /// back in that same order.
        /// </summary>
        private static Byte[] structureToByteArray([In] clsstrParameter tmpSTRUCT)
         {
            using (var ms = new MemoryStream())
            {
               using (var binWriter = new BinaryWriter(ms))
               {
                    binWriter.Write(tmpSTRUCT.csName);
                    binWriter.Write(tmpSTRUCT.csType);
                    // The flag is written as text instead of a single byte, so the reader parses
                    // it with Convert.ToBoolean.
                    binWriter.Write(tmpSTRUCT.csIsreturned.ToString());
               }
               // MemoryStream.ToArray still works after the writer has disposed the stream, so the
               // bytes can be taken here.
               return ms.ToArray();
            }
         }
         /// <summary>
         /// Reverses structureToByteArray: three strings are read in order, the third parsed as a
         /// Boolean.
         /// </summary>
         private static clsstrParameter byteArrayToStructure([In] Byte[] bytearray)
         {
            clsstrParameter tmpSTRUCT = new clsstrParameter();
            using (var ms = new MemoryStream(bytearray))
            {
               using (var binReader = new BinaryReader(ms))
               {
                    tmpSTRUCT.csName = binReader.ReadString();
                    tmpSTRUCT.csType = binReader.ReadString();
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; any other
                    // text throws FormatException.
                    tmpSTRUCT.csIsreturned = Convert.ToBoolean(binReader.ReadString());
               }
            }
            return tmpSTRUCT;
         }
        #endregion

        #region RepositoryData
        /// <summary>
        /// The record attribute's size of 204 matches StructureSize and RPSStructureSize.
        /// </summary>
        [SynRecord(md = -2147483648, sz = 204, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Parameter_Data.#1")]
        [StructLayout(LayoutKind.Explicit, Size = 204)]
        public struct ParameterRecordBuffer
        {
            /// <summary>
            /// The one member sits at offset 0, so the parameter structure overlays the whole
            /// 204-byte buffer.
            /// </summary>
            [FieldOffset(0)]
            public ParameterStructure parameter_main;
        }
        /// <summary>
        /// The view exposes the buffer as a StrParameter built over a reference to the buffer's
        /// parameter_main.
        /// </summary>
        [SynRecord(md = -2147483648, sz = 204, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Parameter_Data.#1")]
        public sealed class ParameterMainView
        {
            [SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRParameter", ac = 1)]
            public StrParameter parameter_main;
            /// <summary>
            /// Takes the buffer by reference so that the StrParameter works on the unmanaged bytes,
            /// not on a copy of the struct.
            /// </summary>
            public ParameterMainView(ref ParameterRecordBuffer ptr)
            {
                parameter_main = new StrParameter(ref ptr.parameter_main);
            }
        }
        /// <summary>
        /// Connects the storage block to its view; the constructors create it right after
        /// mallocRPS.
        /// </summary>
        public sealed class ParameterRecordHolder
        {
            public ParameterMainView View;
            public ParameterRecordHolder(ref ParameterRecordStorage storage)
            {
                View = new ParameterMainView(ref storage.Buffer);
            }
        }
        #endregion

        #region RepositoryData determination
        /// <summary>
        /// Both static values are set by InitRpsStructure from the static constructor.
        /// </summary>
        public static String RPSStructureName;
        public static Int32 RPSStructureSize;
        /// <summary>
        /// The record is 204 bytes, which is smaller than the 208-byte storage block that is
        /// allocated.
        /// </summary>
        public override Int32 StructureSize
        {
            get { return 204; }
        }
        #endregion
        #region important declarations

        /// <summary>
        /// The storage block is 208 bytes with the 204-byte buffer at offset 0, leaving four bytes
        /// after the record.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 208)] 
        public struct ParameterRecordStorage
        {
            [FieldOffset(0)] 
            public ParameterRecordBuffer Buffer;
        }
        /// <summary>
        /// Frees the block with the same 208-byte size used by mallocRPS.
        /// </summary>
        ~Parameter_Data() 
        {
            SysRoutines.free2(RecordPointer, 208);
        }
        /// <summary>
        /// Sets the name to "PARAMETER" and the size to 204; its arguments play no part in the
        /// result.
        /// </summary>
        public static void InitRpsStructure(int pos, int len, int flg)
        {
            RPSStructureName = "PARAMETER";
            RPSStructureSize = 204;
        }
        /// <summary>
        /// The address of the unmanaged storage block; while it is 0 the constructors allocate a
        /// new one.
        /// </summary>
        public nint RecordPointer;
        public ParameterRecordHolder RecordHolder;
        /// <summary>
        /// Allocation and zeroing happen together, so a new record starts with every byte cleared.
        /// </summary>
        private void mallocRPS()
        {
            RecordPointer = SysRoutines.malloc2(208);
            // Assigning default through the ref returned by MakeRef zeroes all 208 bytes at
            // RecordPointer.
            SysUtil2.MakeRef<ParameterRecordStorage>(RecordPointer) = default(ParameterRecordStorage);
        }
        #endregion
    }
    #endregion
    #endregion
}
