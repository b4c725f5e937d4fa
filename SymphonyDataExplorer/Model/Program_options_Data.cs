/*
 * Wraps one fixed-length PROGRAM_OPTIONS record held in unmanaged memory and exposes its six
 * fields (username, password, server name, port number, data assembly, table mapper method) as
 * bindable properties. Each instance allocates its own 424-byte block, views it through
 * RecordStorage, RecordImage and RecordBuffer, and frees it in the finalizer. Property setters
 * write into that block, validate the field by its number (1 to 6) and raise change notifications,
 * while SynergyRecord replaces the whole record at once. Field metadata lists are built once in
 * the static constructor and shared by reference with every instance. After a data assembly
 * validates, its public static string methods taking one parameter are listed in MapperList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Synergex.SynergyDE;
using Symphony.Conductor;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Model;
using System.Windows;
using Newtonsoft.Json;
using SymphonyDataExplorer;

namespace SymphonyDataExplorer.Model
{
	#region Program_options_Data Class
	[JsonObject(MemberSerialization.OptIn)]
	public partial class Program_options_Data : DataObjectBase
	{
		/// <summary>
		/// Plain managed carrier for the six field values, filled by the SerializableSynergyRecord
		/// getter and by byteArrayToStructure; structureToByteArray writes its members one at a
		/// time and never copies its memory layout as a block.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size=48)]
		private struct clsstrProgram_options
		{
			public string csUsername;
			public string csPassword;
			public string csServer_name;
			public int csPort_number;
			public string csData_assembly;
			public string csTable_mapper_method; 
		}

		//! Reference to the record held in native memory
		public sealed class RecordReference
		{
			/// <summary>
			/// Typed view over the record image inside the native block allocated by
			/// AllocateRecord; property accessors reach every field through it.
			/// </summary>
			public RecordBuffer Buffer;

			/// <summary>
			/// The storage is passed by reference so the buffer binds to the memory in place; only
			/// its Image member is handed on.
			/// </summary>
			public RecordReference(ref RecordStorage storage)
			{
				Buffer = new RecordBuffer(ref storage.Image);
			}
		}

		//! Record buffer bound to the native record image
		[SynRecordAttribute(md=-2147483648, sz=423, of=0, df=262288, nm="SymphonyDataExplorer.Model.Program_options_Data.#2")]
		public sealed partial class RecordBuffer
		{
			//  PROGRAM_OPTIONS
			[SynLoadAttribute(tp=44, of=0, tn="SymphonyDataExplorer.Model.STRProgram_options", ac=1)]
			public ProgramOptionsRecord program_options_main;

			/// <summary>
			/// Start of the record image, used by InitRecordMemory as the base for its offsets.
			/// </summary>
			private IntPtr mRecordAddress;

			[SpecialName]
			public static void InitializeStatics()
			{
			}

			/// <summary>
			/// The address is captured before the wrapper for program_options_main is built, and
			/// the record is then initialised over its full 423 bytes (positions 0 to 422).
			/// </summary>
			public RecordBuffer(ref RecordImage ptr)
			{
				IntPtr address = SysUtil2.MakePtr<RecordImage>(ref ptr);
				program_options_main = new ProgramOptionsRecord(ref ptr.program_options_main);
				mRecordAddress = address;
				InitRecordMemory(0, 423, 3);
			}

			/// <summary>
			/// Passes the address offset by pos, the address of sDefaultImage and the range to
			/// SysRoutines.init; the flg argument is not read here.
			/// </summary>
			public void InitRecordMemory(int pos, int len, int flg)
			{
				SysRoutines.init(mRecordAddress + pos, SysUtil2.MakePtr<DefaultImage>(ref sDefaultImage), pos, len);
			}
		}

		/// <summary>
		/// Single Int32 at offset 0; CompareObjects keeps its result here through ComparisonHolder.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 4)]
		private struct ComparisonValue
		{
			[FieldOffset(0)]
			public Int32 result;
		}

		/// <summary>
		/// Exactly the 423 bytes of the record, matching RPSStructureSize and StructureSize, with
		/// the whole PROGRAM_OPTIONS layout starting at offset 0.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 423),
		SynRecordAttribute(md=-2147483648, sz=423, of=0, df=262288, nm="SymphonyDataExplorer.Model.Program_options_Data.#2")]
		public struct RecordImage
		{
			[FieldOffset(0)]
			public ProgramOptionsRaw program_options_main;
		}

		[StructLayout(LayoutKind.Explicit, Size = 8)]
		private struct ComparisonHolder
		{
			[FieldOffset(0)]
			public ComparisonValue Value;
		}

		/// <summary>
		/// One byte larger than RecordImage; its 424 bytes are the size passed to malloc2 and
		/// free2, so both calls and this Size must change together.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 424)]
		public struct RecordStorage
		{
			[FieldOffset(0)]
			public RecordImage Image;
		}

		//! Address of the native record memory
		public IntPtr RecordPointer;
		//! Access to the record buffer
		public RecordReference RecordHandle;

		//! Reflection information used for serialization
		public static List<MemberInfo> SynergyMemberInfo;

		/// <summary>
		/// True while a constructor or an earlier SynergyRecord assignment has run; while it is
		/// true the SynergyRecord setter does not overwrite OriginalSynergyRecord.
		/// </summary>
		private bool mDoneSynergyRecordValue;

		/// <summary>
		/// Field descriptors in field-number order, so entry positions line up with the numbers 1
		/// to 6 passed to ValidateEnteredData and the enabled and read-only accessors.
		/// </summary>
		private static List<BaseFieldInformation> mStaticFieldList;
		private static Dictionary<String, Int32> mStaticFieldDictionary;
		/// <summary>
		/// Property names and display headings are kept as parallel lists: index i in one belongs
		/// with index i in the other, so additions must go to both in the same order.
		/// </summary>
		private static List<string> mStaticFieldNameList;
		private static List<string> mStaticFieldHeadingList;

		/// <summary>
		/// Re-entrancy guard for clearFocus, because clearing one focus flag calls a setter that
		/// calls clearFocus again.
		/// </summary>
		private bool doingClearFocus;

		//! Allocate and clear the native record memory
		private void AllocateRecord()
		{
			// Allocates 424 bytes, the size of RecordStorage; the finalizer frees the same address
			// with the same size, so RecordPointer must not be changed after this.
			RecordPointer = SysRoutines.malloc2(424);
			// Writing the default struct zeroes every byte of the new block before RecordBuffer
			// initialises the record from the default image.
			SysUtil2.MakeRef<RecordStorage>(RecordPointer) = default(RecordStorage);
		}

		~Program_options_Data()
		{
			// Releases the block from AllocateRecord; RecordHandle points into this memory, so no
			// reference to RecordHandle or its buffer may outlive the instance.
			SysRoutines.free2(RecordPointer, 424);
		}

		//! The synergy data type name of record Program_options_Data
		public static string RPSStructureName;
		//! The size of record Program_options_Data
		public static int RPSStructureSize;
		//! Set the name and length of the structure for one Program_options_Data.
		public static void InitStructureInfo(int pos, int len, int flg)
		{
			// Name and size are fixed values here; the pos, len and flg arguments do not affect
			// them.
			RPSStructureName = "PROGRAM_OPTIONS";
			RPSStructureSize = 423;
		}

		/// <summary>
		/// Runs once for the type, before any instance; all the lists built here are later shared
		/// by reference with every instance through configureFieldInfo and setFieldNames.
		/// </summary>
		static Program_options_Data()
		{
			InitStructureInfo(0, 56, 3);
			// Points the serialization member list at the byte-array property, so that serializer
			// works through SerializableSynergyRecord and not the six typed properties.
			SynergyMemberInfo = new List<MemberInfo> {typeof(Program_options_Data).GetRuntimeProperty("SerializableSynergyRecord")};
			mStaticFieldList = new List<BaseFieldInformation>();
			mStaticFieldDictionary = new Dictionary<String, Int32>();
			mStaticFieldNameList = new List<string>();
			mStaticFieldHeadingList = new List<string>();
			// Positions are 1-based record offsets followed by lengths: USERNAME covers 1 to 30
			// and PASSWORD 31 to 60; each field starts right after the previous one ends, so
			// changing one length shifts every later position.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "USERNAME", "Username", String.Empty, String.Empty, String.Empty, "USERNAME", 1, 30, 0, 0, 0, 0, "ALPHA", true, new decimal(0, 0, 0, false, 0), new decimal(0, 0, 0, false, 0));
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "PASSWORD", "Password", String.Empty, String.Empty, String.Empty, "PASSWORD", 31, 30, 0, 0, 0, 0, "ALPHA", true, new decimal(0, 0, 0, false, 0), new decimal(0, 0, 0, false, 0));
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "SERVER_NAME", "Server_name", String.Empty, String.Empty, String.Empty, "SERVER_NAME", 61, 30, 0, 0, 0, 0, "ALPHA", false, new decimal(0, 0, 0, false, 0), new decimal(0, 0, 0, false, 0));
			// PORT_NUMBER is an 8-digit DECIMAL at 91 to 98, with limits 0 and 99999999, the
			// largest value eight digits can hold.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "PORT_NUMBER", "Port_number", String.Empty, String.Empty, String.Empty, "PORT_NUMBER", 91, 8, 0, 0, 0, 0, "DECIMAL", false, new decimal(0, 0, 0, false, 0), new decimal(99999999, 0, 0, false, 0));
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "DATA_ASSEMBLY", "Data_assembly", String.Empty, String.Empty, String.Empty, "DATA_ASSEMBLY", 99, 255, 0, 0, 0, 0, "ALPHA", true, new decimal(0, 0, 0, false, 0), new decimal(0, 0, 0, false, 0));
			// The last field runs from 354 for 70 bytes, ending at 354 + 70 - 1 = 423, the full
			// record size.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "TABLE_MAPPER_METHOD", "Table_mapper_method", String.Empty, String.Empty, String.Empty, "TABLE_MAPPER_METHOD", 354, 70, 0, 0, 0, 0, "ALPHA", true, new decimal(0, 0, 0, false, 0), new decimal(0, 0, 0, false, 0));
			// Names here are the mixed-case property names, which differ from the upper-case field
			// names used in SetFieldFocusFlag and doValidateData.
			mStaticFieldNameList.Add("Username");
			mStaticFieldHeadingList.Add("Username");
			mStaticFieldNameList.Add("Password");
			mStaticFieldHeadingList.Add("Password");
			mStaticFieldNameList.Add("Server_name");
			// Headings can differ from property names: Server_name shows as "Bridge server name".
			mStaticFieldHeadingList.Add("Bridge server name");
			mStaticFieldNameList.Add("Port_number");
			mStaticFieldHeadingList.Add("Bridge server port #");
			mStaticFieldNameList.Add("Data_assembly");
			mStaticFieldHeadingList.Add("Data object assembly");
			mStaticFieldNameList.Add("Table_mapper_method");
			mStaticFieldHeadingList.Add("Table mapping method");
		}

		#region Program_options_Data Synergy Standard Data Conversion Object Declarations
		//! Synergy standard data converter
		public void InitConverters(int pos, int len, int flg)
		{
			// Builds one converter per Synergy data type for this instance; of these,
			// SerializableSynergyRecord uses the alpha and integer converters.
			mDateConveter = new SynergyDecimalDateConverter();
			mAlphaConveter = new SynergyAlphaConverter();
			mDecimalConveter = new SynergyDecimalConverter();
			mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
			mIntegerConveter = new SynergyIntConverter();
			mAlphaYNConveter = new SynergyAlphaYNConverter();
		}

		private SynergyDecimalDateConverter mDateConveter;

		private SynergyAlphaConverter mAlphaConveter;

		private SynergyDecimalConverter mDecimalConveter;

		private SynergyImpliedDecimalConverter mImpliedDecimalConveter;

		private SynergyIntConverter mIntegerConveter;

		private SynergyAlphaYNConverter mAlphaYNConveter;
		#endregion // Program_options_Data Synergy Standard Data Conversion Converter Declarations

		#region Program_options_Data Constructor Methods
		//! Program_options_Data constructor
		public Program_options_Data()
		{
			// Every constructor repeats this block: allocate native memory, bind RecordHandle to
			// it, then create converters, which must exist before SerializableSynergyRecord is
			// read.
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				RecordHandle = new RecordReference(ref SysUtil2.MakeRef<RecordStorage>(RecordPointer));
				InitConverters(0, 424, 3);
			}
			// Held true while InitData runs, then reset to false, so the first SynergyRecord
			// assignment after construction saves OriginalSynergyRecord.
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			// Field info and names must be attached before InitData, because validation and
			// notifications look fields up through them.
			this.configureFieldInfo();
			this.setFieldNames();
			// Only the parameterless constructor resets the record to defaults; the other
			// constructors fill it from their argument instead.
			this.InitData();
			mDoneSynergyRecordValue = false;
			// Runs last in every constructor, so MapperList is null and doValidateData is not
			// subscribed until this call.
			this.extendedConstructor();
		}

		//! Program_options_Data constructor
		public Program_options_Data([In] String synRec)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				RecordHandle = new RecordReference(ref SysUtil2.MakeRef<RecordStorage>(RecordPointer));
				InitConverters(0, 424, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			// Marks the object as holding an existing record; mDoneSynergyRecordValue is left true
			// here, so later SynergyRecord assignments do not set OriginalSynergyRecord.
			mIsNew = false;
			this.configureFieldInfo();
			this.setFieldNames();
			// Copies the string into the record as a whole, with no field validation and no change
			// notifications.
			RecordHandle.Buffer.program_options_main.RecordDesc.Store(synRec);
			this.extendedConstructor();
		}

		//! Program_options_Data constructor
		public Program_options_Data(
		[
			In, 
			SynLoad(tp=44, tn="SymphonyDataExplorer.Model.STRProgram_options")
		]Gen_Couple<ProgramOptionsRaw, ProgramOptionsRecord> synRec)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				RecordHandle = new RecordReference(ref SysUtil2.MakeRef<RecordStorage>(RecordPointer));
				InitConverters(0, 424, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			mIsNew = false;
			this.configureFieldInfo();
			this.setFieldNames();
			// Takes the record from the wrapper of the passed pair instead of parsing a string.
			RecordHandle.Buffer.program_options_main.Assign(synRec.wrapper);
			this.extendedConstructor();
		}

		//! Program_options_Data constructor
		public Program_options_Data(
		[
			In
		]
		String synRec, [In] DataObjectNotificationState notifyUI)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				RecordHandle = new RecordReference(ref SysUtil2.MakeRef<RecordStorage>(RecordPointer));
				InitConverters(0, 424, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			// Notification mode is set before the record is loaded and before extendedConstructor
			// runs.
			ObjectRaisesPropertyChanged = notifyUI;
			mIsNew = false;
			this.configureFieldInfo();
			this.setFieldNames();
			RecordHandle.Buffer.program_options_main.RecordDesc.Store(synRec);
			this.extendedConstructor();
		}

		//! Program_options_Data constructor
		public Program_options_Data(
		[
			In, 
			SynLoad(tp=44, tn="SymphonyDataExplorer.Model.STRProgram_options")
		]
		Gen_Couple<ProgramOptionsRaw, ProgramOptionsRecord> synRec, [In] DataObjectNotificationState notifyUI)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				RecordHandle = new RecordReference(ref SysUtil2.MakeRef<RecordStorage>(RecordPointer));
				InitConverters(0, 424, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			ObjectRaisesPropertyChanged = notifyUI;
			mIsNew = false;
			this.configureFieldInfo();
			this.setFieldNames();
			RecordHandle.Buffer.program_options_main.Assign(synRec.wrapper);
			this.extendedConstructor();
		}

		//! Read field information from a static object
		private void configureFieldInfo()
		{
			// Shares the static list and dictionary by reference rather than copying them, so a
			// change made through one instance is seen by all.
			mfieldArray = mStaticFieldList;
			mfieldDictionary = mStaticFieldDictionary;
		}

		//! Read field names from a static object
		private void setFieldNames()
		{
			// Same sharing as configureFieldInfo, for property names and headings.
			mFieldNames = mStaticFieldNameList;
			mFieldHeadings = mStaticFieldHeadingList;
		}
		#endregion // Program_options_Data Constructor Methods

		#region Program_options_Data Property Procedures

		/// <summary>
		/// With MemberSerialization.OptIn, only members marked JsonProperty are serialised by
		/// Newtonsoft.Json: the six field properties and SerializableSynergyRecord.
		/// </summary>
		[JsonProperty]
		[SynLoad(tp=1)]
		public AlphaDesc Username
		{
			[SynLoad(tp=1)]
			get {
				// Returns a trailing-space-trimmed copy, so changing the returned value does not
				// change the record.
				return (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Buffer.program_options_main.username).ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=1)]
			set {
				// Stores, validates and notifies only when the new value differs from the stored
				// one; assigning an equal value raises no PropertyChanged.
				if (AlphaDesc.op_NES(RecordHandle.Buffer.program_options_main.username, value)) 
				{
					RecordHandle.Buffer.program_options_main.username.Store(value);
					// The number passed is the field's 1-based position in the static field list:
					// 1 for USERNAME through 6 for TABLE_MAPPER_METHOD.
					this.ValidateEnteredData(1);
					RaisePropertyChanged("Username");
				}
			}
		}


		[JsonProperty]
		[SynLoad(tp=1)]
		public AlphaDesc Password
		{
			[SynLoad(tp=1)]
			get {
				return (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Buffer.program_options_main.password).ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=1)]
			set {
				if (AlphaDesc.op_NES(RecordHandle.Buffer.program_options_main.password, value)) 
				{
					RecordHandle.Buffer.program_options_main.password.Store(value);
					this.ValidateEnteredData(2);
					RaisePropertyChanged("Password");
				}
			}
		}


		[JsonProperty]
		[SynLoad(tp=1)]
		public AlphaDesc Server_name
		{
			[SynLoad(tp=1)]
			get {
				return (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Buffer.program_options_main.server_name).ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=1)]
			set {
				if (AlphaDesc.op_NES(RecordHandle.Buffer.program_options_main.server_name, value)) 
				{
					RecordHandle.Buffer.program_options_main.server_name.Store(value);
					this.ValidateEnteredData(3);
					RaisePropertyChanged("Server_name");
				}
			}
		}


		[JsonProperty]
		[SynLoad(tp=9)]
		public DecimalDesc Port_number
		{
			[SynLoad(tp=9)]
			get {
				// Unlike the alpha properties, the decimal value is copied without trimming.
				return (DecimalDesc)RecordHandle.Buffer.program_options_main.port_number.ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=9)]
			set {
				// Compared with the descriptor's own inequality operator rather than op_NES.
				if (RecordHandle.Buffer.program_options_main.port_number != value) 
				{
					RecordHandle.Buffer.program_options_main.port_number.Store(value);
					this.ValidateEnteredData(4);
					RaisePropertyChanged("Port_number");
				}
			}
		}


		[JsonProperty]
		[SynLoad(tp=1)]
		public AlphaDesc Data_assembly
		{
			[SynLoad(tp=1)]
			get {
				return (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Buffer.program_options_main.data_assembly).ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=1)]
			set {
				if (AlphaDesc.op_NES(RecordHandle.Buffer.program_options_main.data_assembly, value)) 
				{
					RecordHandle.Buffer.program_options_main.data_assembly.Store(value);
					// Validating field 5 is what triggers doValidateData, which rebuilds
					// MapperList from the assembly named by this value.
					this.ValidateEnteredData(5);
					RaisePropertyChanged("Data_assembly");
				}
			}
		}


		[JsonProperty]
		[SynLoad(tp=1)]
		public AlphaDesc Table_mapper_method
		{
			[SynLoad(tp=1)]
			get {
				return (AlphaDesc)SysRoutines.f_atrim(RecordHandle.Buffer.program_options_main.table_mapper_method).ValueCopy();
			}

			[param: In]
			[param: SynLoad(tp=1)]
			set {
				if (AlphaDesc.op_NES(RecordHandle.Buffer.program_options_main.table_mapper_method, value)) 
				{
					RecordHandle.Buffer.program_options_main.table_mapper_method.Store(value);
					this.ValidateEnteredData(6);
					RaisePropertyChanged("Table_mapper_method");
				}
			}
		}

		#endregion // Program_options_Data Property Procedures

		#region Program_options_Data Public Methods
		//! Synergy record representation
		public override String SynergyRecord
		{
			get {
				// Reads the whole record as text, covering all 423 bytes rather than trimmed field
				// values.
				return RecordHandle.Buffer.program_options_main.RecordDesc.ToString();
			}
			[param: In]
			set {
				// Only the first assignment after parameterless construction records the incoming
				// text as OriginalSynergyRecord; the flag then stays true.
				if (!mDoneSynergyRecordValue) 
				{
					OriginalSynergyRecord = value;
				}
				mDoneSynergyRecordValue = true;
				setUsed();
				// The whole record is replaced first, so each field's validation below sees the
				// new values.
				RecordHandle.Buffer.program_options_main.RecordDesc.Store(value);
				// Each field has its error state cleared before optional revalidation, so stale
				// errors from the previous record do not remain when mValidateSynergyData is
				// false.
				this.SetFieldValid("Username");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(1);
				}
				this.SetFieldValid("Password");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(2);
				}
				this.SetFieldValid("Server_name");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(3);
				}
				this.SetFieldValid("Port_number");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(4);
				}
				this.SetFieldValid("Data_assembly");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(5);
				}
				this.SetFieldValid("Table_mapper_method");
				if (mValidateSynergyData) 
				{
					this.ValidateEnteredData(6);
				}
				// Null rather than one name is the INotifyPropertyChanged convention for every
				// property, because all six fields may have changed.
				this.RaisePropertyChanged(null);
				this.RaiseSynergyRecordChanged();
			}
		}

		//! Initialize fields and variables
		public override void InitData()
		{
			// Resets all 423 bytes of the record to defaults before notifying and handing over to
			// the base class.
			RecordHandle.Buffer.program_options_main.InitStructure(0, 423, 3);
			this.RaisePropertyChanged(null);
			base.InitData();
		}

		//! Initial data validation on all fields
		public override void InitialValidateData()
		{
			// Validates every field by number in field order, raising each property's change after
			// its own validation.
			this.ValidateEnteredData(1);
			this.RaisePropertyChanged("Username");
			this.ValidateEnteredData(2);
			this.RaisePropertyChanged("Password");
			this.ValidateEnteredData(3);
			this.RaisePropertyChanged("Server_name");
			this.ValidateEnteredData(4);
			this.RaisePropertyChanged("Port_number");
			this.ValidateEnteredData(5);
			this.RaisePropertyChanged("Data_assembly");
			this.ValidateEnteredData(6);
			this.RaisePropertyChanged("Table_mapper_method");
		}

		//! Set field focus boolean
		public override void SetFieldFocusFlag([In]
		String
		fieldName)
		{
			// Matching uses the upper-case field names and is case-sensitive, so "Username" falls
			// to the else branch and sets 0.
			if (fieldName == "USERNAME")
			{
				this.mCurrentField = 1;
			}
			else if (fieldName == "PASSWORD")
			{
				this.mCurrentField = 2;
			}
			else if (fieldName == "SERVER_NAME")
			{
				this.mCurrentField = 3;
			}
			else if (fieldName == "PORT_NUMBER")
			{
				this.mCurrentField = 4;
			}
			else if (fieldName == "DATA_ASSEMBLY")
			{
				this.mCurrentField = 5;
			}
			else if (fieldName == "TABLE_MAPPER_METHOD")
			{
				this.mCurrentField = 6;
			}
			else
			{
				// Zero means no current field; any unknown name ends here.
				this.mCurrentField = 0;
			}
			this.RaisePropertyChanged("CurrentFieldInfo");
		}

		//! CurrentField
		public String CurrentFieldInfo
		{
			get {
				// Every field number, and the fallback, returns an empty string.
				if (mCurrentField == 1)
				{
					return "";
				}
				if (mCurrentField == 2)
				{
					return "";
				}
				if (mCurrentField == 3)
				{
					return "";
				}
				if (mCurrentField == 4)
				{
					return "";
				}
				if (mCurrentField == 5)
				{
					return "";
				}
				if (mCurrentField == 6)
				{
					return "";
				}
				return "";
			}
		}


		//! UsernameIsEnabled
		public bool UsernameIsEnabled
		{
			get {
				// Enabled state is kept in the base class by field number; the setter stores it
				// and raises its own property name through the non-record notification path.
				return this.GetFieldEnabledState(1);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(1, value);
				this.RaiseNonRPSPropertyChanged("UsernameIsEnabled");
			}
		}


		//! PasswordIsEnabled
		public bool PasswordIsEnabled
		{
			get {
				return this.GetFieldEnabledState(2);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(2, value);
				this.RaiseNonRPSPropertyChanged("PasswordIsEnabled");
			}
		}


		//! Server_nameIsEnabled
		public bool Server_nameIsEnabled
		{
			get {
				return this.GetFieldEnabledState(3);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(3, value);
				this.RaiseNonRPSPropertyChanged("Server_nameIsEnabled");
			}
		}


		//! Port_numberIsEnabled
		public bool Port_numberIsEnabled
		{
			get {
				return this.GetFieldEnabledState(4);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(4, value);
				this.RaiseNonRPSPropertyChanged("Port_numberIsEnabled");
			}
		}


		//! Data_assemblyIsEnabled
		public bool Data_assemblyIsEnabled
		{
			get {
				return this.GetFieldEnabledState(5);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(5, value);
				this.RaiseNonRPSPropertyChanged("Data_assemblyIsEnabled");
			}
		}


		//! Table_mapper_methodIsEnabled
		public bool Table_mapper_methodIsEnabled
		{
			get {
				return this.GetFieldEnabledState(6);
			}
			[param: In]
			set {
				this.SetFieldEnabledState(6, value);
				this.RaiseNonRPSPropertyChanged("Table_mapper_methodIsEnabled");
			}
		}

/// <summary>
/// Backing flag for UsernameIsFocused; the setters keep at most one such focus flag true.
/// </summary>
bool mUsernameIsFocused;
		//! UsernameIsFocused
		public bool UsernameIsFocused
		{
			get {
				return mUsernameIsFocused;
			}

			[param: In]
			set {
				// Clears every focus flag before setting this one; setting true on one field turns
				// off the others, and setting false leaves every field unfocused.
				clearFocus();
				mUsernameIsFocused = value;
				this.RaiseNonRPSPropertyChanged("UsernameIsFocused");
			}
		}

bool mPasswordIsFocused;
		//! PasswordIsFocused
		public bool PasswordIsFocused
		{
			get {
				return mPasswordIsFocused;
			}

			[param: In]
			set {
				clearFocus();
				mPasswordIsFocused = value;
				this.RaiseNonRPSPropertyChanged("PasswordIsFocused");
			}
		}

bool mServer_nameIsFocused;
		//! Server_nameIsFocused
		public bool Server_nameIsFocused
		{
			get {
				return mServer_nameIsFocused;
			}

			[param: In]
			set {
				clearFocus();
				mServer_nameIsFocused = value;
				this.RaiseNonRPSPropertyChanged("Server_nameIsFocused");
			}
		}

bool mPort_numberIsFocused;
		//! Port_numberIsFocused
		public bool Port_numberIsFocused
		{
			get {
				return mPort_numberIsFocused;
			}

			[param: In]
			set {
				clearFocus();
				mPort_numberIsFocused = value;
				this.RaiseNonRPSPropertyChanged("Port_numberIsFocused");
			}
		}

bool mData_assemblyIsFocused;
		//! Data_assemblyIsFocused
		public bool Data_assemblyIsFocused
		{
			get {
				return mData_assemblyIsFocused;
			}

			[param: In]
			set {
				clearFocus();
				mData_assemblyIsFocused = value;
				this.RaiseNonRPSPropertyChanged("Data_assemblyIsFocused");
			}
		}

bool mTable_mapper_methodIsFocused;
		//! Table_mapper_methodIsFocused
		public bool Table_mapper_methodIsFocused
		{
			get {
				return mTable_mapper_methodIsFocused;
			}

			[param: In]
			set {
				clearFocus();
				mTable_mapper_methodIsFocused = value;
				this.RaiseNonRPSPropertyChanged("Table_mapper_methodIsFocused");
			}
		}


		//! UsernameIsReadOnly
		public bool UsernameIsReadOnly
		{
			get {
				// Read-only state, like enabled state, is stored in the base class under the
				// field's number.
				return this.GetFieldReadOnlyState(1);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(1, value);
				this.RaiseNonRPSPropertyChanged("UsernameIsReadOnly");
			}
		}


		//! PasswordIsReadOnly
		public bool PasswordIsReadOnly
		{
			get {
				return this.GetFieldReadOnlyState(2);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(2, value);
				this.RaiseNonRPSPropertyChanged("PasswordIsReadOnly");
			}
		}


		//! Server_nameIsReadOnly
		public bool Server_nameIsReadOnly
		{
			get {
				return this.GetFieldReadOnlyState(3);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(3, value);
				this.RaiseNonRPSPropertyChanged("Server_nameIsReadOnly");
			}
		}


		//! Port_numberIsReadOnly
		public bool Port_numberIsReadOnly
		{
			get {
				return this.GetFieldReadOnlyState(4);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(4, value);
				this.RaiseNonRPSPropertyChanged("Port_numberIsReadOnly");
			}
		}


		//! Data_assemblyIsReadOnly
		public bool Data_assemblyIsReadOnly
		{
			get {
				return this.GetFieldReadOnlyState(5);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(5, value);
				this.RaiseNonRPSPropertyChanged("Data_assemblyIsReadOnly");
			}
		}


		//! Table_mapper_methodIsReadOnly
		public bool Table_mapper_methodIsReadOnly
		{
			get {
				return this.GetFieldReadOnlyState(6);
			}
			[param: In]
			set {
				this.SetFieldReadOnlyState(6, value);
				this.RaiseNonRPSPropertyChanged("Table_mapper_methodIsReadOnly");
			}
		}
		/// <summary>
		/// Turns off each set focus flag through its property so every change raises a
		/// notification.
		/// </summary>
		private void clearFocus()
		{
			// Each property set below calls clearFocus again; with the flag already true the inner
			// call returns at once instead of recursing.
			if (!doingClearFocus)
			{
				doingClearFocus = true;
				if (UsernameIsFocused)
				{
					UsernameIsFocused = false;
				}
				if (PasswordIsFocused)
				{
					PasswordIsFocused = false;
				}
				if (Server_nameIsFocused)
				{
					Server_nameIsFocused = false;
				}
				if (Port_numberIsFocused)
				{
					Port_numberIsFocused = false;
				}
				if (Data_assemblyIsFocused)
				{
					Data_assemblyIsFocused = false;
				}
				if (Table_mapper_methodIsFocused)
				{
					Table_mapper_methodIsFocused = false;
				}
				doingClearFocus = false;
			}
		}

		//! Member function to set details for field error
		public void FieldErrorDetails([In]
		String fldName, [In]
		String errorText)
		{
			// fldName must be the mixed-case property name, since it is also used as the
			// PropertyChanged name that makes bindings refresh.
			this.setErrorDetails(fldName, errorText);
			this.RaisePropertyChanged(fldName);
		}

		//! Member function to set details for field ok
		public void FieldValidDetails([In]
		String fldName)
		{
			this.SetFieldValid(fldName);
			this.RaisePropertyChanged(fldName);
		}

		//! Member function to provide IComparable routine for SortableBindingList
		public override Int32 CompareObjects([In]
		Object obj1, [In]
		Object obj2, [In]
		String colName, [In]
		SynergySortOrder sortDir)
		{
			// Result starts at 0, which is also what equal values return.
			ComparisonHolder comparison;
			comparison.Value.result = 0;
			if (colName == "Username")
			{
				// Compares through the typed property values, which are trimmed copies for alpha
				// fields.
				if (((Program_options_Data)obj1).Username == ((Program_options_Data)obj2).Username)
				{
					comparison.Value.result = 0;
				}
				else
				{
					// Traced: obj1 greater than obj2 gives -1 under Ascending and 1 under any
					// other order.
					if (((Program_options_Data)obj1).Username > ((Program_options_Data)obj2).Username)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						// Traced: obj1 less than obj2 gives -1 under Descending and 1 under any
						// other order.
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else if (colName == "Password")
			{
				if (((Program_options_Data)obj1).Password == ((Program_options_Data)obj2).Password)
				{
					comparison.Value.result = 0;
				}
				else
				{
					if (((Program_options_Data)obj1).Password > ((Program_options_Data)obj2).Password)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else if (colName == "Server_name")
			{
				if (((Program_options_Data)obj1).Server_name == ((Program_options_Data)obj2).Server_name)
				{
					comparison.Value.result = 0;
				}
				else
				{
					if (((Program_options_Data)obj1).Server_name > ((Program_options_Data)obj2).Server_name)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else if (colName == "Port_number")
			{
				if (((Program_options_Data)obj1).Port_number == ((Program_options_Data)obj2).Port_number)
				{
					comparison.Value.result = 0;
				}
				else
				{
					if (((Program_options_Data)obj1).Port_number > ((Program_options_Data)obj2).Port_number)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else if (colName == "Data_assembly")
			{
				if (((Program_options_Data)obj1).Data_assembly == ((Program_options_Data)obj2).Data_assembly)
				{
					comparison.Value.result = 0;
				}
				else
				{
					if (((Program_options_Data)obj1).Data_assembly > ((Program_options_Data)obj2).Data_assembly)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else if (colName == "Table_mapper_method")
			{
				if (((Program_options_Data)obj1).Table_mapper_method == ((Program_options_Data)obj2).Table_mapper_method)
				{
					comparison.Value.result = 0;
				}
				else
				{
					if (((Program_options_Data)obj1).Table_mapper_method > ((Program_options_Data)obj2).Table_mapper_method)
					{
						Int32 ascending = 1;
						if (sortDir != SynergySortOrder.Ascending)
						{
							ascending = 0;
						}
						if (ascending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
					else
					{
						Int32 descending = 1;
						if (sortDir != SynergySortOrder.Descending)
						{
							descending = 0;
						}
						if (descending == 1)
						{
							comparison.Value.result = -1;
						}
						else
						{
							comparison.Value.result = 1;
						}
					}
				}
			}
			else
			{
				// Column names not handled above go to CustomCompareObjects, which receives the
				// original arguments and sort direction.
				comparison.Value.result = CustomCompareObjects(obj1, obj2, colName, sortDir);
			}
			return comparison.Value.result;
		}
		#endregion // Program_options_Data Public Methods

		#region Program_options_Data Protected Methods
		#region Serialization Methods

		#region SerializableSynergyRecord property
		/// <summary>
		/// Packs all six fields into one byte array of length-prefixed strings; this is the member
		/// named in SynergyMemberInfo.
		/// </summary>
		[JsonProperty]
		public byte[] SerializableSynergyRecord
		{
			get {
				clsstrProgram_options serializedStruct = new clsstrProgram_options();
				// Fields are converted from untrimmed copies of the record, so alpha values keep
				// any padding the converter leaves in place.
				serializedStruct.csUsername = (String)(mAlphaConveter.Convert((AlphaDesc)RecordHandle.Buffer.program_options_main.username.ValueCopy(), null, null, null));
				serializedStruct.csPassword = (String)(mAlphaConveter.Convert((AlphaDesc)RecordHandle.Buffer.program_options_main.password.ValueCopy(), null, null, null));
				serializedStruct.csServer_name = (String)(mAlphaConveter.Convert((AlphaDesc)RecordHandle.Buffer.program_options_main.server_name.ValueCopy(), null, null, null));
				// The decimal port is turned into an Int32 by the integer converter; 8080 becomes
				// the integer 8080.
				serializedStruct.csPort_number = (Int32)(mIntegerConveter.Convert((DecimalDesc)RecordHandle.Buffer.program_options_main.port_number.ValueCopy(), null, null, null));
				serializedStruct.csData_assembly = (String)(mAlphaConveter.Convert((AlphaDesc)RecordHandle.Buffer.program_options_main.data_assembly.ValueCopy(), null, null, null));
				serializedStruct.csTable_mapper_method = (String)(mAlphaConveter.Convert((AlphaDesc)RecordHandle.Buffer.program_options_main.table_mapper_method.ValueCopy(), null, null, null));
				return structureToByteArray(serializedStruct);
			}
			[param: In]
			set {
				// The setter writes straight into the record with no validation and no change
				// notifications.
				clsstrProgram_options serializedStruct = byteArrayToStructure(value);
				RecordHandle.Buffer.program_options_main.username.Store((AlphaDesc)mAlphaConveter.ConvertBack(serializedStruct.csUsername, null, null, null));
				RecordHandle.Buffer.program_options_main.password.Store((AlphaDesc)mAlphaConveter.ConvertBack(serializedStruct.csPassword, null, null, null));
				RecordHandle.Buffer.program_options_main.server_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(serializedStruct.csServer_name, null, null, null));
				// The integer goes back through an IntegerDesc and is converted to the decimal
				// descriptor the record field holds.
				RecordHandle.Buffer.program_options_main.port_number.Store(((IntegerDesc)mIntegerConveter.ConvertBack(serializedStruct.csPort_number, null, null, null)).CnvrtToDecimalDesc());
				RecordHandle.Buffer.program_options_main.data_assembly.Store((AlphaDesc)mAlphaConveter.ConvertBack(serializedStruct.csData_assembly, null, null, null));
				RecordHandle.Buffer.program_options_main.table_mapper_method.Store((AlphaDesc)mAlphaConveter.ConvertBack(serializedStruct.csTable_mapper_method, null, null, null));
			}
		}
		#endregion // SerializableSynergyRecord property

		#region BinaryStructure methods
		/// <summary>
		/// Writes six strings in field order; the order must stay identical to the reads in
		/// byteArrayToStructure.
		/// </summary>
		private static byte[] structureToByteArray([In] clsstrProgram_options tmpSTRUCT)
		{
			// The writer owns the memory stream and disposes it; ToArray is read before the using
			// block ends.
			using (BinaryWriter binaryWriter = new BinaryWriter(new MemoryStream()))
			{
				binaryWriter.Write(tmpSTRUCT.csUsername);
				binaryWriter.Write(tmpSTRUCT.csPassword);
				binaryWriter.Write(tmpSTRUCT.csServer_name);
				// The port is written as text, so 8080 is stored as the string "8080" with the
				// same length-prefixed encoding as the other fields.
				binaryWriter.Write(tmpSTRUCT.csPort_number.ToString());
				binaryWriter.Write(tmpSTRUCT.csData_assembly);
				binaryWriter.Write(tmpSTRUCT.csTable_mapper_method);
				return ((MemoryStream)binaryWriter.BaseStream).ToArray();
			}
		}

		/// <summary>
		/// Reads six length-prefixed strings in the order structureToByteArray writes them; a
		/// shorter array makes BinaryReader throw EndOfStreamException.
		/// </summary>
		private static clsstrProgram_options byteArrayToStructure([In] byte[] bytearray)
		{
			clsstrProgram_options tmpSTRUCT;
			using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytearray)))
			{
				tmpSTRUCT.csUsername = binaryReader.ReadString();
				tmpSTRUCT.csPassword = binaryReader.ReadString();
				tmpSTRUCT.csServer_name = binaryReader.ReadString();
				// Convert.ToInt32 parses the port text back, so "8080" becomes 8080; text that is
				// not an integer throws FormatException.
				tmpSTRUCT.csPort_number = Convert.ToInt32(binaryReader.ReadString());
				tmpSTRUCT.csData_assembly = binaryReader.ReadString();
				tmpSTRUCT.csTable_mapper_method = binaryReader.ReadString();
				return tmpSTRUCT;
			}
		}
		#endregion BinaryStructure methods	

#region StructureSize property
		//! Size of the synergy structure
		public override Int32 StructureSize
		{
			get {
				// Matches the 423-byte RecordImage and RPSStructureSize.
				return 423;
			}
		}
		#endregion // StructureSize Property

		#endregion // Serialization Methods


		/// <summary>
		/// Called last by every constructor; creates the list and subscribes the handler only once
		/// per instance.
		/// </summary>
		protected override void extendedConstructor()
		{
			MapperList = new ObservableCollection<string>();
			// Adds doValidateData to the base validation event, so it runs for validations of
			// every field and must filter by field name itself.
			base.ValidateData += new ValidateDataEventHandler(doValidateData);
		}

		//! Validate entered data: a data object assembly lists its table mapping methods
		private void doValidateData(ref DataChangedMessage messageData)
		{
			// Acts only when DATA_ASSEMBLY has passed validation so far; other fields and failed
			// states are left unchanged.
			if (messageData.ValidationState == DataValidationState.OK && messageData.FieldInformation.Name == "DATA_ASSEMBLY")
			{
				// Entries are cleared before loading, so if loading fails midway the list keeps
				// only the entries added before the failure.
				MapperList.Clear();
				try
				{
					// The trimmed field value is used as a path for Assembly.LoadFrom, and only
					// the exported, public types are examined.
					foreach (Type mapperType in Assembly.LoadFrom(Data_assembly.ToString()).GetExportedTypes())
					{
						// DeclaredOnly leaves out static methods inherited from base types.
						foreach (MethodInfo mapperMethod in mapperType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
						{
							// Only the return type and parameter count are checked, so a public
							// static method returning string with one parameter of any type
							// qualifies.
							if (mapperMethod.ReturnType == typeof(string) && mapperMethod.GetParameters().Length == 1)
							{
								// Entries are the full type name joined to the method name: method
								// Map on type A.B becomes "A.B.Map".
								MapperList.Add(mapperType.FullName + "." + mapperMethod.Name);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any exception from loading or reflection turns the validation into an error,
					// with the exception message as the reason.
					messageData.ValidationState = DataValidationState.Error;
					messageData.FailReason = ex.Message;
				}
			}
		}

private ObservableCollection<string> mMapperList;
/// <summary>
/// The setter replaces the collection without raising a change notification, so bindings keep the
/// old collection unless they are refreshed some other way.
/// </summary>
public ObservableCollection<string> MapperList { 
get {
			return mMapperList;
}
[param: In]
set {
  mMapperList = value;
}
}
#endregion // Program_options_Data Protected Methods
	}
	#endregion // Program_options_Data_Data Class
}
