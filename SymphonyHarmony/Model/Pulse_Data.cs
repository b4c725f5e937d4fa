/*
 * Wraps a fixed 130-byte record of twenty date, integer and implied-decimal fields, held in a
 * 136-byte unmanaged buffer, and exposes each field as a bindable property of a DataObjectBase
 * subclass. The static constructor builds the field metadata, names and headings once, and every
 * instance points its base-class lists at those shared objects. Each constructor allocates the
 * buffer, attaches a PulseRecordHandle and converters, then loads data by clearing it, from a
 * string or from a wrapper; the finalizer frees the buffer. Property setters store into the
 * buffer, validate by 1-based field index and raise change events. SerializableSynergyRecord turns
 * the record into a string blob and back, and is the only member Json.NET serializes.
 */
using Symphony.Conductor;
using Symphony.Conductor.Framework;
using Symphony.Conductor.Converters;
using Symphony.Conductor.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Synergex.SynergyDE;
using Newtonsoft.Json;
namespace Symphony.Harmony.Model
{
	/// <summary>	
	/// Provides support for the PULSEfile record.	
	/// </summary>	
	[JsonObjectAttribute(MemberSerialization.OptIn)]
	public class Pulse_Data : DataObjectBase
	{
		#region Static fields


		/// <summary>
		/// Holds one entry: the PropertyInfo for SerializableSynergyRecord, found by reflection in
		/// the static constructor. GetRuntimeProperty returns null when no property of that name
		/// exists, so renaming the property would leave null in this list.
		/// </summary>
		public static List<MemberInfo> SynergyMemberInfo;
		/// <summary>
		/// Set only by InitStructure, to "PULSE" and 130. The 130 is also the record length used by
		/// InitData, StructureSize and PulseRecordLayout, so all of them must change together.
		/// </summary>
		public static string RPSStructureName;
		public static int RPSStructureSize;
		/// <summary>
		/// Field metadata shared by every instance. The static constructor fills it once, and
		/// configureFieldInfo hands this same list, not a copy, to each object. Its order defines
		/// the 1-based indexes passed to ValidateEnteredData and to the enabled and read-only
		/// helpers.
		/// </summary>
		private static List<BaseFieldInformation> mStaticFieldList;
		/// <summary>
		/// Passed with mStaticFieldList to every staticSetFieldInfo call, and shared by reference
		/// through configureFieldInfo in the same way as the list.
		/// </summary>
		private static Dictionary<string, int> mStaticFieldDictionary;
		/// <summary>
		/// Property names in field order, parallel to mStaticFieldHeadingList. Entry i of one pairs
		/// with entry i of the other, so the two Add calls for a field must stay together and in
		/// the same order.
		/// </summary>
		private static List<string> mStaticFieldNameList;
		private static List<string> mStaticFieldHeadingList;
		#endregion

		#region Instance fields

		/// <summary>
		/// Gate for capturing OriginalSynergyRecord. The SynergyRecord setter records the incoming
		/// string only while this is false, then sets it true. The default constructor ends with it
		/// false, so the first later assignment is captured; the other constructors leave it true,
		/// so no later assignment is.
		/// </summary>
		private bool mDoneSynergyRecordValue;
		/// <summary>
		/// One converter of each kind per instance, built by CreateConverters.
		/// SerializableSynergyRecord uses the date, integer, long and implied-decimal converters to
		/// move values between record fields and CLR types.
		/// </summary>
		private SynergyDecimalDateConverter mDateConveter;
		private SynergyAlphaConverter mAlphaConveter;
		private SynergyDecimalConverter mDecimalConveter;
		private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
		private SynergyIntConverter mIntegerConveter;
		private SynergyLongConverter mLongConveter;
		private SynergyAlphaYNConverter mAlphaYNConveter;
		/// <summary>
		/// Address returned by SysRoutines.malloc2 in AllocateBuffer. The constructors test it
		/// against IntPtr.Zero before allocating, and the finalizer passes it to SysRoutines.free2
		/// with the same 136-byte size.
		/// </summary>
		public IntPtr RecordPointer;
		/// <summary>
		/// Entry point to the record. RecordHandle.Record.pulse_main is the object whose str_
		/// members every property getter and setter reads and stores, so it must be set before any
		/// property is touched.
		/// </summary>
		public PulseRecordHandle RecordHandle;
		#endregion


		#region Static constructor

		/// <summary>
		/// Assigns the static name and size. The pos, len and flg arguments are never read, so the
		/// 0, 56 and 3 passed by the static constructor do not affect the stored values.
		/// </summary>
		public static void InitStructure(int pos, int len, int flg)
		{
			RPSStructureName = "PULSE";
			RPSStructureSize = 130;
		}

		/// <summary>
		/// Runs once for the type, before first use, and fills the shared metadata that every
		/// instance later points to. Order matters here: the nth staticSetFieldInfo call
		/// corresponds to the index n used by ValidateEnteredData(n), GetFieldEnabledState(n) and
		/// the other per-field helpers, and to the nth name and heading added below.
		/// </summary>
		static Pulse_Data()
		{
			InitStructure(0, 56, 3);
			// Looked up by name, so this entry tracks the JSON-facing property declared near the
			// end of the class.
			SynergyMemberInfo = new List<MemberInfo> { typeof(Pulse_Data).GetRuntimeProperty("SerializableSynergyRecord") };
			mStaticFieldList = new List<BaseFieldInformation>();
			mStaticFieldDictionary = new Dictionary<string, int>();
			mStaticFieldNameList = new List<string>();
			mStaticFieldHeadingList = new List<string>();
			// Each call passes an upper-case name, the property name, and two numbers that run
			// contiguously through the record: 1+8 gives 9 for LOG_HOUR, 9+2 gives 11 for
			// LOG_MINUTE, and the last pair, 123 and 8, ends at byte 130, matching
			// RPSStructureSize. The upper-case name is the one SetFieldFocusFlag compares against.
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "LOG_DATE", "Log_date", "", "", "", "LOG_DATE", 1, 8, 0, 0, 0, 0, "DATE", false, 0M, 99999999M);
			// The closing range follows the integer width. Entries with 2 get 32767, entries with
			// 4 get 2147483647 and entries with 8 get 9223372036854775807. These are the maxima of
			// short, int and long, the types SerializableSynergyRecord converts these fields into.
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "LOG_HOUR", "Log_hour", "", "", "", "LOG_HOUR", 9, 2, 0, 0, 0, 0, "INTEGER", false, 0M, 32767M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "LOG_MINUTE", "Log_minute", "", "", "", "LOG_MINUTE", 11, 2, 0, 0, 0, 0, "INTEGER", false, 0M, 32767M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "DOMAIN_TIMEOUT", "Domain_timeout", "", "", "", "DOMAIN_TIMEOUT", 13, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_OF_ACTIVE_DOMAINS", "Number_of_active_domains", "", "", "", "NUMBER_OF_ACTIVE_DOMAINS", 17, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "MAX_ACTIVE_DOMAINS", "Max_active_domains", "", "", "", "MAX_ACTIVE_DOMAINS", 21, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "LOG_FILE_EXPIRE_DAYS", "Log_file_expire_days", "", "", "", "LOG_FILE_EXPIRE_DAYS", 25, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_OF_LOG_FILES", "Number_of_log_files", "", "", "", "NUMBER_OF_LOG_FILES", 29, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_EXEC_CALLS", "Number_exec_calls", "", "", "", "NUMBER_EXEC_CALLS", 33, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_SELECT_CALLS", "Number_select_calls", "", "", "", "NUMBER_SELECT_CALLS", 41, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_DELETE_CALLS", "Number_delete_calls", "", "", "", "NUMBER_DELETE_CALLS", 49, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_INSERT_CALLS", "Number_insert_calls", "", "", "", "NUMBER_INSERT_CALLS", 57, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "NUMBER_UPDATE_CALLS", "Number_update_calls", "", "", "", "NUMBER_UPDATE_CALLS", 65, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "TOTAL_CALLS", "Total_calls", "", "", "", "TOTAL_CALLS", 73, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			// The three IMPLIED entries take 10 bytes each and cap at 9999.999999, which is four
			// whole digits plus six decimals, ten digits in all. SerializableSynergyRecord carries
			// them as decimal.
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "MIN_RESPONSE_TIME", "Min_response_time", "", "", "", "MIN_RESPONSE_TIME", 81, 10, 0, 0, 0, 0, "IMPLIED", false, 0M, 9999.999999M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "MAX_RESPONSE_TIME", "Max_response_time", "", "", "", "MAX_RESPONSE_TIME", 91, 10, 0, 0, 0, 0, "IMPLIED", false, 0M, 9999.999999M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "AGV_RESPONSE_TIME", "Agv_response_time", "", "", "", "AGV_RESPONSE_TIME", 101, 10, 0, 0, 0, 0, "IMPLIED", false, 0M, 9999.999999M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "CLIENT_SERVER_TIMEOUTS", "Client_server_timeouts", "", "", "", "CLIENT_SERVER_TIMEOUTS", 111, 4, 0, 0, 0, 0, "INTEGER", false, 0M, 2147483647M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "BYTES_RECIEVED", "Bytes_recieved", "", "", "", "BYTES_RECIEVED", 115, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			staticSetFieldInfo(mStaticFieldList, mStaticFieldDictionary, "BYTES_SENT", "Bytes_sent", "", "", "", "BYTES_SENT", 123, 8, 0, 0, 0, 0, "INTEGER", false, 0M, 9223372036854775807M);
			// Names and headings are appended in the same order as the staticSetFieldInfo calls,
			// so position n-1 in each list describes field n.
			mStaticFieldNameList.Add("Log_date");
			mStaticFieldHeadingList.Add("Date");
			mStaticFieldNameList.Add("Log_hour");
			mStaticFieldHeadingList.Add("LOG_HOUR");
			mStaticFieldNameList.Add("Log_minute");
			mStaticFieldHeadingList.Add("LOG_MINUTE");
			mStaticFieldNameList.Add("Domain_timeout");
			mStaticFieldHeadingList.Add("Domain timeout");
			mStaticFieldNameList.Add("Number_of_active_domains");
			mStaticFieldHeadingList.Add("Active domains");
			mStaticFieldNameList.Add("Max_active_domains");
			mStaticFieldHeadingList.Add("Active domains");
			mStaticFieldNameList.Add("Log_file_expire_days");
			mStaticFieldHeadingList.Add("Log file expire (Days)");
			mStaticFieldNameList.Add("Number_of_log_files");
			mStaticFieldHeadingList.Add("Number of log files");
			mStaticFieldNameList.Add("Number_exec_calls");
			mStaticFieldHeadingList.Add("# EXEC");
			mStaticFieldNameList.Add("Number_select_calls");
			mStaticFieldHeadingList.Add("# SELECT");
			mStaticFieldNameList.Add("Number_delete_calls");
			mStaticFieldHeadingList.Add("# DELETE");
			mStaticFieldNameList.Add("Number_insert_calls");
			mStaticFieldHeadingList.Add("# INSERT");
			mStaticFieldNameList.Add("Number_update_calls");
			mStaticFieldHeadingList.Add("# UPDATE");
			mStaticFieldNameList.Add("Total_calls");
			mStaticFieldHeadingList.Add("Total calls");
			mStaticFieldNameList.Add("Min_response_time");
			mStaticFieldHeadingList.Add("Minimum reponse");
			mStaticFieldNameList.Add("Max_response_time");
			mStaticFieldHeadingList.Add("Max response");
			mStaticFieldNameList.Add("Agv_response_time");
			mStaticFieldHeadingList.Add("Average response");
			mStaticFieldNameList.Add("Client_server_timeouts");
			mStaticFieldHeadingList.Add("Client/server timeouts");
			mStaticFieldNameList.Add("Bytes_recieved");
			mStaticFieldHeadingList.Add("Bytes in");
			mStaticFieldNameList.Add("Bytes_sent");
			mStaticFieldHeadingList.Add("Bytes out");
		}
		#endregion

		/// <summary>
		/// Builds a fresh set of converters for this instance; the pos, len and flg arguments are
		/// not read. It must run before SerializableSynergyRecord is used, because that property's
		/// getter and setter dereference these fields.
		/// </summary>
		public void CreateConverters(int pos, int len, int flg)
		{
			mDateConveter = new SynergyDecimalDateConverter();
			mAlphaConveter = new SynergyAlphaConverter();
			mDecimalConveter = new SynergyDecimalConverter();
			mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
			mIntegerConveter = new SynergyIntConverter();
			mLongConveter = new SynergyLongConverter();
			mAlphaYNConveter = new SynergyAlphaYNConverter();
		}


		#region Instance constructors

		/// <summary>	
		/// Default constructor	
		/// </summary>	
		public Pulse_Data()
		{
			// In a new object RecordPointer normally still holds IntPtr.Zero, so this branch runs
			// on construction. It allocates and zeroes the buffer, wraps it in a handle, then
			// builds the converters. The handle must exist before InitData, which writes through
			// it.
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateBuffer();
				// MakeRef views the raw memory at RecordPointer as a PulseBuffer, and the handle
				// builds its wrapper chain over that view. All later field access therefore reads
				// and writes the unmanaged buffer.
				RecordHandle = new PulseRecordHandle(ref SysUtil2.MakeRef<PulseBuffer>(RecordPointer));
				CreateConverters(0, 136, 3);
			}
			// Held true during setup and reset to false afterwards, so the SynergyRecord setter
			// captures OriginalSynergyRecord on the first assignment after construction.
			mDoneSynergyRecordValue = true;
			// Starts the focus guard open, so the first IsFocused assignment can clear the other
			// flags.
			doingClearFocus = false;
			// configureFieldInfo and setFieldNames must come before InitData and before any
			// validation. They give the base class the metadata that the field indexes 1 to 20
			// refer to.
			configureFieldInfo();
			setFieldNames();
			// Clears the new record through InitRecord and notifies all bindings. Only this
			// constructor calls InitData, and it is also the only one that leaves mIsNew
			// untouched.
			InitData();
			mDoneSynergyRecordValue = false;
			// Runs last, after the record holds its initial content.
			extendedConstructor();
		}
		/// <summary>	
		/// Create an instance from a string	
		/// </summary>	
		/// <param name="synRec">String to create the record from</param>	
		public Pulse_Data([In]string synRec)
		{
			// Same buffer, handle and converter setup as the default constructor.
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateBuffer();
				RecordHandle = new PulseRecordHandle(ref SysUtil2.MakeRef<PulseBuffer>(RecordPointer));
				CreateConverters(0, 136, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			// Marks the object as not new, unlike the default constructor, because its content
			// comes from the caller.
			mIsNew = false;
			configureFieldInfo();
			setFieldNames();
			// Stores the string straight into the record description and bypasses the
			// SynergyRecord setter. No OriginalSynergyRecord is captured, no field is validated
			// and no change event is raised. Because mDoneSynergyRecordValue stays true, later
			// SynergyRecord assignments will not capture one either.
			RecordHandle.Record.pulse_main.RecordDesc.Store(synRec);
			extendedConstructor();
		}
		/// <summary>	
		/// Create an instance from a buffer	
		/// </summary>	
		/// <param name="synRec">Buffer containing the record to create the record from</param>	
		public Pulse_Data([In][SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRPulse")]Gen_Couple<PulseRecord, PulseStats> synRec)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				// Buffer setup matches the other constructors, so a wrapper-built object owns its
				// own memory rather than sharing the caller's.
				AllocateBuffer();
				RecordHandle = new PulseRecordHandle(ref SysUtil2.MakeRef<PulseBuffer>(RecordPointer));
				CreateConverters(0, 136, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			mIsNew = false;
			configureFieldInfo();
			setFieldNames();
			// Copies from the supplied wrapper through Assign instead of parsing a string. As with
			// the string constructor, no validation or change event follows.
			RecordHandle.Record.pulse_main.Assign(synRec.wrapper);
			extendedConstructor();
		}
		/// <summary>	
		/// Create an instance from a string and specify if UI events should be notified	
		/// </summary>	
		/// <param name="synRec">String to create the record from</param>	
		/// <param name="notifyUI">An enum value specifying how property changes sould be handed.</param>	
		public Pulse_Data ([In]string synRec, [In]Symphony.Conductor.Model.DataObjectNotificationState notifyUI)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateBuffer();
				RecordHandle = new PulseRecordHandle(ref SysUtil2.MakeRef<PulseBuffer>(RecordPointer));
				CreateConverters(0, 136, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			// The notification mode is assigned before the field lists are attached and the record
			// is loaded, so it is already in place when extendedConstructor runs.
			ObjectRaisesPropertyChanged = notifyUI;
			mIsNew = false;
			configureFieldInfo();
			setFieldNames();
			// Same direct store as the string-only constructor, with the same lack of validation
			// and events.
			RecordHandle.Record.pulse_main.RecordDesc.Store(synRec);
			extendedConstructor();
		}
		/// <summary>	
		/// Create an instance from a buffer	
		/// </summary>	
		/// <param name="synRec">Buffer containing the record to create the record from</param>	
		/// <param name="notifyUI">An enum value specifying how property changes sould be handed.</param>	
		public Pulse_Data ([In][SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRPulse")]Gen_Couple<PulseRecord, PulseStats> synRec, [In]Symphony.Conductor.Model.DataObjectNotificationState notifyUI)
		{
			if (RecordPointer == IntPtr.Zero)
			{
				AllocateBuffer();
				RecordHandle = new PulseRecordHandle(ref SysUtil2.MakeRef<PulseBuffer>(RecordPointer));
				CreateConverters(0, 136, 3);
			}
			mDoneSynergyRecordValue = true;
			doingClearFocus = false;
			ObjectRaisesPropertyChanged = notifyUI;
			mIsNew = false;
			configureFieldInfo();
			setFieldNames();
			// Combines the notifyUI assignment of the previous constructor with the wrapper load
			// of the earlier one.
			RecordHandle.Record.pulse_main.Assign(synRec.wrapper);
			extendedConstructor();
		}
		#endregion

		private void configureFieldInfo()
		{
			// Points the base-class field array and dictionary at the static ones. Every instance
			// shares the same objects, so a change made through one instance's mfieldArray is seen
			// by all instances.
			mfieldArray = mStaticFieldList;
			mfieldDictionary = mStaticFieldDictionary;
		}

		private void setFieldNames()
		{
			// Shares display names and headings in the same way: by reference, not by copy.
			mFieldNames = mStaticFieldNameList;
			mFieldHeadings = mStaticFieldHeadingList;
		}





		/// <summary>	
		/// LOG_DATE	
		/// </summary>		
		[SynLoad(tp = 9)]
		public DecimalDesc Log_date {
			[SynLoad(tp = 9)]
			get
			{
				// Reads from the buffer on every call and caches nothing in the object, so the
				// value follows any reload by SynergyRecord, InitData or
				// SerializableSynergyRecord.
				return (DecimalDesc)RecordHandle.Record.pulse_main.str_log_date.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 9)]
			set
			{
				// Store, validation and notification happen only when the new value differs under
				// the descriptor's != operator, so assigning the current value raises no event.
				// The index 1 passed to ValidateEnteredData is this field's position in
				// mStaticFieldList.
				if (RecordHandle.Record.pulse_main.str_log_date != value)
				{
					RecordHandle.Record.pulse_main.str_log_date.Store(value);
					ValidateEnteredData(1);
					RaisePropertyChanged("Log_date");
				}
			}
		}
		/// <summary>	
		/// LOG_HOUR	
		/// </summary>		
		[SynLoad(tp = 21)]
		public IntegerDesc Log_hour {
			[SynLoad(tp = 21)]
			get
			{
				// Same read-through pattern as Log_date. The setters that follow use indexes 2 to
				// 20 in declaration order, and each index must match the staticSetFieldInfo order
				// if fields are added or moved.
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_log_hour.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 21)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_log_hour != value)
				{
					RecordHandle.Record.pulse_main.str_log_hour.Store(value);
					// Validation runs after the store, so it sees the new value in the buffer, and
					// before the change event, so bindings that refresh on the event see the
					// validation result.
					ValidateEnteredData(2);
					RaisePropertyChanged("Log_hour");
				}
			}
		}
		/// <summary>	
		/// LOG_MINUTE	
		/// </summary>		
		[SynLoad(tp = 21)]
		public IntegerDesc Log_minute {
			[SynLoad(tp = 21)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_log_minute.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 21)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_log_minute != value)
				{
					RecordHandle.Record.pulse_main.str_log_minute.Store(value);
					ValidateEnteredData(3);
					RaisePropertyChanged("Log_minute");
				}
			}
		}
		/// <summary>	
		/// DOMAIN_TIMEOUT	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Domain_timeout {
			[SynLoad(tp = 22)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_domain_timeout.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_domain_timeout != value)
				{
					// Fields 4 to 8 are the 4-byte integers; in SerializableSynergyRecord they go
					// through the int converter.
					RecordHandle.Record.pulse_main.str_domain_timeout.Store(value);
					ValidateEnteredData(4);
					RaisePropertyChanged("Domain_timeout");
				}
			}
		}
		/// <summary>	
		/// NUMBER_OF_ACTIVE_DOMAINS	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Number_of_active_domains {
			[SynLoad(tp = 22)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_of_active_domains.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_of_active_domains != value)
				{
					RecordHandle.Record.pulse_main.str_number_of_active_domains.Store(value);
					ValidateEnteredData(5);
					RaisePropertyChanged("Number_of_active_domains");
				}
			}
		}
		/// <summary>	
		/// MAX_ACTIVE_DOMAINS	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Max_active_domains {
			[SynLoad(tp = 22)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_max_active_domains.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_max_active_domains != value)
				{
					RecordHandle.Record.pulse_main.str_max_active_domains.Store(value);
					ValidateEnteredData(6);
					RaisePropertyChanged("Max_active_domains");
				}
			}
		}
		/// <summary>	
		/// LOG_FILE_EXPIRE_DAYS	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Log_file_expire_days {
			[SynLoad(tp = 22)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_log_file_expire_days.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_log_file_expire_days != value)
				{
					RecordHandle.Record.pulse_main.str_log_file_expire_days.Store(value);
					ValidateEnteredData(7);
					RaisePropertyChanged("Log_file_expire_days");
				}
			}
		}
		/// <summary>	
		/// NUMBER_OF_LOG_FILES	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Number_of_log_files {
			[SynLoad(tp = 22)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_of_log_files.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_of_log_files != value)
				{
					RecordHandle.Record.pulse_main.str_number_of_log_files.Store(value);
					ValidateEnteredData(8);
					RaisePropertyChanged("Number_of_log_files");
				}
			}
		}
		/// <summary>	
		/// NUMBER_EXEC_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Number_exec_calls {
			[SynLoad(tp = 23)]
			get
			{
				// This is the first of the 8-byte integer fields. SerializableSynergyRecord routes
				// it through the long converter rather than the int converter.
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_exec_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_exec_calls != value)
				{
					RecordHandle.Record.pulse_main.str_number_exec_calls.Store(value);
					ValidateEnteredData(9);
					RaisePropertyChanged("Number_exec_calls");
				}
			}
		}
		/// <summary>	
		/// NUMBER_SELECT_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Number_select_calls {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_select_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_select_calls != value)
				{
					RecordHandle.Record.pulse_main.str_number_select_calls.Store(value);
					ValidateEnteredData(10);
					RaisePropertyChanged("Number_select_calls");
				}
			}
		}
		/// <summary>	
		/// NUMBER_DELETE_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Number_delete_calls {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_delete_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_delete_calls != value)
				{
					RecordHandle.Record.pulse_main.str_number_delete_calls.Store(value);
					ValidateEnteredData(11);
					RaisePropertyChanged("Number_delete_calls");
				}
			}
		}
		/// <summary>	
		/// NUMBER_INSERT_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Number_insert_calls {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_insert_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_insert_calls != value)
				{
					RecordHandle.Record.pulse_main.str_number_insert_calls.Store(value);
					ValidateEnteredData(12);
					RaisePropertyChanged("Number_insert_calls");
				}
			}
		}
		/// <summary>	
		/// NUMBER_UPDATE_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Number_update_calls {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_number_update_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_number_update_calls != value)
				{
					RecordHandle.Record.pulse_main.str_number_update_calls.Store(value);
					ValidateEnteredData(13);
					RaisePropertyChanged("Number_update_calls");
				}
			}
		}
		/// <summary>	
		/// TOTAL_CALLS	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Total_calls {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_total_calls.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_total_calls != value)
				{
					RecordHandle.Record.pulse_main.str_total_calls.Store(value);
					ValidateEnteredData(14);
					RaisePropertyChanged("Total_calls");
				}
			}
		}
		/// <summary>	
		/// MIN_RESPONSE_TIME	
		/// </summary>		
		[SynLoad(tp = 24)]
		public ImpliedDecimalDesc Min_response_time {
			[SynLoad(tp = 24)]
			get
			{
				// This field is an implied decimal, so its getter returns ImpliedDecimalDesc, and
				// CompareObjects uses that type's operators for it.
				return (ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_min_response_time.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 24)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_min_response_time != value)
				{
					RecordHandle.Record.pulse_main.str_min_response_time.Store(value);
					ValidateEnteredData(15);
					RaisePropertyChanged("Min_response_time");
				}
			}
		}
		/// <summary>	
		/// MAX_RESPONSE_TIME	
		/// </summary>		
		[SynLoad(tp = 24)]
		public ImpliedDecimalDesc Max_response_time {
			[SynLoad(tp = 24)]
			get
			{
				return (ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_max_response_time.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 24)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_max_response_time != value)
				{
					RecordHandle.Record.pulse_main.str_max_response_time.Store(value);
					ValidateEnteredData(16);
					RaisePropertyChanged("Max_response_time");
				}
			}
		}
		/// <summary>	
		/// AGV_RESPONSE_TIME	
		/// </summary>		
		[SynLoad(tp = 24)]
		public ImpliedDecimalDesc Agv_response_time {
			[SynLoad(tp = 24)]
			get
			{
				return (ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_agv_response_time.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 24)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_agv_response_time != value)
				{
					RecordHandle.Record.pulse_main.str_agv_response_time.Store(value);
					ValidateEnteredData(17);
					RaisePropertyChanged("Agv_response_time");
				}
			}
		}
		/// <summary>	
		/// CLIENT_SERVER_TIMEOUTS	
		/// </summary>		
		[SynLoad(tp = 22)]
		public IntegerDesc Client_server_timeouts {
			[SynLoad(tp = 22)]
			get
			{
				// Although it sits after the implied decimals, this is a 4-byte field, so it goes
				// through the int converter in SerializableSynergyRecord while the fields around
				// it use long or decimal.
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_client_server_timeouts.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 22)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_client_server_timeouts != value)
				{
					RecordHandle.Record.pulse_main.str_client_server_timeouts.Store(value);
					ValidateEnteredData(18);
					RaisePropertyChanged("Client_server_timeouts");
				}
			}
		}
		/// <summary>	
		/// BYTES_RECIEVED	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Bytes_recieved {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_bytes_recieved.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_bytes_recieved != value)
				{
					RecordHandle.Record.pulse_main.str_bytes_recieved.Store(value);
					ValidateEnteredData(19);
					RaisePropertyChanged("Bytes_recieved");
				}
			}
		}
		/// <summary>	
		/// BYTES_SENT	
		/// </summary>		
		[SynLoad(tp = 23)]
		public IntegerDesc Bytes_sent {
			[SynLoad(tp = 23)]
			get
			{
				return (IntegerDesc)RecordHandle.Record.pulse_main.str_bytes_sent.ValueCopy();
			}
			[param: In]
			[param: SynLoad(tp = 23)]
			set
			{
				if (RecordHandle.Record.pulse_main.str_bytes_sent != value)
				{
					// Index 20 is the last field and matches the final staticSetFieldInfo entry,
					// which ends at byte 130.
					RecordHandle.Record.pulse_main.str_bytes_sent.Store(value);
					ValidateEnteredData(20);
					RaisePropertyChanged("Bytes_sent");
				}
			}
		}

		/// <summary>	
		/// This property provides the record in Synergy DataObjectBase format.	
		/// </summary>	
		public override string SynergyRecord
		{
			get
			{
				// Returns the whole record as a string built from the buffer, so the result
				// already includes every value stored by the property setters.
				return RecordHandle.Record.pulse_main.RecordDesc.ToString();
			}
			[param: In]
			set
			{
				// Only an assignment made while the flag is false is kept as
				// OriginalSynergyRecord; the constructors decide whether that can happen.
				if (!mDoneSynergyRecordValue)
				{
					OriginalSynergyRecord = value;
				}
				mDoneSynergyRecordValue = true;
				setUsed();

				// The full string replaces the record before any field is checked, so each
				// ValidateEnteredData call below sees the new values.
				RecordHandle.Record.pulse_main.RecordDesc.Store(value);
				// For each of the 20 fields, in index order, SetFieldValid runs first and
				// ValidateEnteredData runs only when mValidateSynergyData is true. With that flag
				// false, every field ends marked by SetFieldValid alone, whatever the new data
				// holds.
				SetFieldValid("Log_date");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(1);
				}
				SetFieldValid("Log_hour");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(2);
				}
				SetFieldValid("Log_minute");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(3);
				}
				SetFieldValid("Domain_timeout");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(4);
				}
				SetFieldValid("Number_of_active_domains");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(5);
				}
				SetFieldValid("Max_active_domains");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(6);
				}
				SetFieldValid("Log_file_expire_days");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(7);
				}
				SetFieldValid("Number_of_log_files");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(8);
				}
				SetFieldValid("Number_exec_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(9);
				}
				SetFieldValid("Number_select_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(10);
				}
				SetFieldValid("Number_delete_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(11);
				}
				SetFieldValid("Number_insert_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(12);
				}
				SetFieldValid("Number_update_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(13);
				}
				SetFieldValid("Total_calls");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(14);
				}
				SetFieldValid("Min_response_time");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(15);
				}
				SetFieldValid("Max_response_time");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(16);
				}
				SetFieldValid("Agv_response_time");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(17);
				}
				SetFieldValid("Client_server_timeouts");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(18);
				}
				SetFieldValid("Bytes_recieved");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(19);
				}
				SetFieldValid("Bytes_sent");
				if (mValidateSynergyData)
				{
					ValidateEnteredData(20);
				}
				// The null name and RaiseSynergyRecordChanged are raised once, after all twenty
				// fields, rather than one event per field.
				RaisePropertyChanged(null);
				RaiseSynergyRecordChanged();
			}
		}

		/// <summary>		
		/// Clear all fields to their default values
		/// </summary>		
		public override void InitData()
		{
			// Re-initialises the 130-byte record in place through InitRecord, then notifies all
			// bindings before the base class runs its own reset.
			RecordHandle.Record.pulse_main.InitRecord(0,130,3);
			RaisePropertyChanged(null);
			base.InitData();
		}

		public override void InitialValidateData()
		{
			// Validates and notifies every field, in index order 1 to 20, with no condition. The
			// SynergyRecord setter differs: it validates only under mValidateSynergyData and
			// raises one bulk notification.
			ValidateEnteredData(1);
			RaisePropertyChanged("Log_date");
			ValidateEnteredData(2);
			RaisePropertyChanged("Log_hour");
			ValidateEnteredData(3);
			RaisePropertyChanged("Log_minute");
			ValidateEnteredData(4);
			RaisePropertyChanged("Domain_timeout");
			ValidateEnteredData(5);
			RaisePropertyChanged("Number_of_active_domains");
			ValidateEnteredData(6);
			RaisePropertyChanged("Max_active_domains");
			ValidateEnteredData(7);
			RaisePropertyChanged("Log_file_expire_days");
			ValidateEnteredData(8);
			RaisePropertyChanged("Number_of_log_files");
			ValidateEnteredData(9);
			RaisePropertyChanged("Number_exec_calls");
			ValidateEnteredData(10);
			RaisePropertyChanged("Number_select_calls");
			ValidateEnteredData(11);
			RaisePropertyChanged("Number_delete_calls");
			ValidateEnteredData(12);
			RaisePropertyChanged("Number_insert_calls");
			ValidateEnteredData(13);
			RaisePropertyChanged("Number_update_calls");
			ValidateEnteredData(14);
			RaisePropertyChanged("Total_calls");
			ValidateEnteredData(15);
			RaisePropertyChanged("Min_response_time");
			ValidateEnteredData(16);
			RaisePropertyChanged("Max_response_time");
			ValidateEnteredData(17);
			RaisePropertyChanged("Agv_response_time");
			ValidateEnteredData(18);
			RaisePropertyChanged("Client_server_timeouts");
			ValidateEnteredData(19);
			RaisePropertyChanged("Bytes_recieved");
			ValidateEnteredData(20);
			RaisePropertyChanged("Bytes_sent");
		}




		/// <summary>		
		/// Set the current field flag for the specified field name.
		/// </summary>		
		/// <param name="fieldName">Unique alpha name of field</param>	
		public override void SetFieldFocusFlag([In]string fieldName)
		{
			// Compares fieldName with case-sensitive ordinal equality against the upper-case names
			// given to staticSetFieldInfo, not the property names. "LOG_HOUR" sets 2, and so on up
			// to 20 for "BYTES_SENT". "Log_date", null or any unknown name sets mCurrentField to
			// 0.
			if (fieldName == "LOG_DATE")
			{
				mCurrentField = 1;
			}
			else
			{
				if (fieldName == "LOG_HOUR")
				{
					mCurrentField = 2;
				}
				else
				{
					if (fieldName == "LOG_MINUTE")
					{
						mCurrentField = 3;
					}
					else
					{
						if (fieldName == "DOMAIN_TIMEOUT")
						{
							mCurrentField = 4;
						}
						else
						{
							if (fieldName == "NUMBER_OF_ACTIVE_DOMAINS")
							{
								mCurrentField = 5;
							}
							else
							{
								if (fieldName == "MAX_ACTIVE_DOMAINS")
								{
									mCurrentField = 6;
								}
								else
								{
									if (fieldName == "LOG_FILE_EXPIRE_DAYS")
									{
										mCurrentField = 7;
									}
									else
									{
										if (fieldName == "NUMBER_OF_LOG_FILES")
										{
											mCurrentField = 8;
										}
										else
										{
											if (fieldName == "NUMBER_EXEC_CALLS")
											{
												mCurrentField = 9;
											}
											else
											{
												if (fieldName == "NUMBER_SELECT_CALLS")
												{
													mCurrentField = 10;
												}
												else
												{
													if (fieldName == "NUMBER_DELETE_CALLS")
													{
														mCurrentField = 11;
													}
													else
													{
														if (fieldName == "NUMBER_INSERT_CALLS")
														{
															mCurrentField = 12;
														}
														else
														{
															if (fieldName == "NUMBER_UPDATE_CALLS")
															{
																mCurrentField = 13;
															}
															else
															{
																if (fieldName == "TOTAL_CALLS")
																{
																	mCurrentField = 14;
																}
																else
																{
																	if (fieldName == "MIN_RESPONSE_TIME")
																	{
																		mCurrentField = 15;
																	}
																	else
																	{
																		if (fieldName == "MAX_RESPONSE_TIME")
																		{
																			mCurrentField = 16;
																		}
																		else
																		{
																			if (fieldName == "AGV_RESPONSE_TIME")
																			{
																				mCurrentField = 17;
																			}
																			else
																			{
																				if (fieldName == "CLIENT_SERVER_TIMEOUTS")
																				{
																					mCurrentField = 18;
																				}
																				else
																				{
																					if (fieldName == "BYTES_RECIEVED")
																					{
																						mCurrentField = 19;
																					}
																					else
																					{
																						if (fieldName == "BYTES_SENT")
																						{
																							mCurrentField = 20;
																						}
																						else
																						{
																							mCurrentField = 0;
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Raised whichever branch ran, including the 0 case, so bindings to CurrentFieldInfo
			// refresh on every call.
			RaisePropertyChanged("CurrentFieldInfo");
		}

		public string CurrentFieldInfo
		{
			get
			{
				// Selects on the index last set by SetFieldFocusFlag; 0 and any value outside 1 to
				// 20 fall to the default case.
				switch (mCurrentField)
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
					case 7:
					return "";
					case 8:
					return "";
					case 9:
					return "";
					case 10:
					return "";
					case 11:
					return "";
					case 12:
					return "";
					case 13:
					return "";
					case 14:
					return "";
					case 15:
					return "";
					case 16:
					return "";
					case 17:
					return "";
					case 18:
					return "";
					case 19:
					return "";
					case 20:
					return "";
					default:
					return "";
				}
			}
		}

		#region Field UI properties

		public bool Log_dateIsEnabled
		{
			get
			{
				// Enabled state is kept by the base class under field index 1. The setter always
				// raises through RaiseNonRPSPropertyChanged, even when the value is unchanged,
				// which the data property setters do not do.
				return GetFieldEnabledState(1);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(1, value);
				RaiseNonRPSPropertyChanged("Log_dateIsEnabled");
			}
		}

		public bool Log_hourIsEnabled
		{
			get
			{
				// Each IsEnabled pair below uses the same index as the data property of the same
				// name; the index, not the name, selects the state.
				return GetFieldEnabledState(2);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(2, value);
				RaiseNonRPSPropertyChanged("Log_hourIsEnabled");
			}
		}

		public bool Log_minuteIsEnabled
		{
			get
			{
				return GetFieldEnabledState(3);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(3, value);
				RaiseNonRPSPropertyChanged("Log_minuteIsEnabled");
			}
		}

		public bool Domain_timeoutIsEnabled
		{
			get
			{
				return GetFieldEnabledState(4);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(4, value);
				RaiseNonRPSPropertyChanged("Domain_timeoutIsEnabled");
			}
		}

		public bool Number_of_active_domainsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(5);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(5, value);
				RaiseNonRPSPropertyChanged("Number_of_active_domainsIsEnabled");
			}
		}

		public bool Max_active_domainsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(6);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(6, value);
				RaiseNonRPSPropertyChanged("Max_active_domainsIsEnabled");
			}
		}

		public bool Log_file_expire_daysIsEnabled
		{
			get
			{
				return GetFieldEnabledState(7);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(7, value);
				RaiseNonRPSPropertyChanged("Log_file_expire_daysIsEnabled");
			}
		}

		public bool Number_of_log_filesIsEnabled
		{
			get
			{
				return GetFieldEnabledState(8);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(8, value);
				RaiseNonRPSPropertyChanged("Number_of_log_filesIsEnabled");
			}
		}

		public bool Number_exec_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(9);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(9, value);
				RaiseNonRPSPropertyChanged("Number_exec_callsIsEnabled");
			}
		}

		public bool Number_select_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(10);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(10, value);
				RaiseNonRPSPropertyChanged("Number_select_callsIsEnabled");
			}
		}

		public bool Number_delete_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(11);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(11, value);
				RaiseNonRPSPropertyChanged("Number_delete_callsIsEnabled");
			}
		}

		public bool Number_insert_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(12);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(12, value);
				RaiseNonRPSPropertyChanged("Number_insert_callsIsEnabled");
			}
		}

		public bool Number_update_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(13);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(13, value);
				RaiseNonRPSPropertyChanged("Number_update_callsIsEnabled");
			}
		}

		public bool Total_callsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(14);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(14, value);
				RaiseNonRPSPropertyChanged("Total_callsIsEnabled");
			}
		}

		public bool Min_response_timeIsEnabled
		{
			get
			{
				return GetFieldEnabledState(15);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(15, value);
				RaiseNonRPSPropertyChanged("Min_response_timeIsEnabled");
			}
		}

		public bool Max_response_timeIsEnabled
		{
			get
			{
				return GetFieldEnabledState(16);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(16, value);
				RaiseNonRPSPropertyChanged("Max_response_timeIsEnabled");
			}
		}

		public bool Agv_response_timeIsEnabled
		{
			get
			{
				return GetFieldEnabledState(17);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(17, value);
				RaiseNonRPSPropertyChanged("Agv_response_timeIsEnabled");
			}
		}

		public bool Client_server_timeoutsIsEnabled
		{
			get
			{
				return GetFieldEnabledState(18);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(18, value);
				RaiseNonRPSPropertyChanged("Client_server_timeoutsIsEnabled");
			}
		}

		public bool Bytes_recievedIsEnabled
		{
			get
			{
				return GetFieldEnabledState(19);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(19, value);
				RaiseNonRPSPropertyChanged("Bytes_recievedIsEnabled");
			}
		}

		public bool Bytes_sentIsEnabled
		{
			get
			{
				return GetFieldEnabledState(20);
			}
			[param: In]
			set
			{
				SetFieldEnabledState(20, value);
				RaiseNonRPSPropertyChanged("Bytes_sentIsEnabled");
			}
		}
		/// <summary>
		/// Unlike IsEnabled and IsReadOnly, focus lives in this object's own fields, declared in
		/// the focus region. The setter clears every focus flag first and then stores value, so
		/// after setting one flag to true it is the only one true; setting false leaves all twenty
		/// false.
		/// </summary>
		public bool Log_dateIsFocused {
			get
			{
				return mLog_dateIsFocused;
			}
			
			[param: In]
			set
			{
				// clearFocus must run before the assignment; running it afterwards would reset
				// this flag as well.
				clearFocus();
				mLog_dateIsFocused = value;
				RaiseNonRPSPropertyChanged("Log_dateIsFocused");
			}
		}
		
		/// <summary>
		/// Same clear-then-set sequence. The nested setter calls made from clearFocus re-enter
		/// clearFocus, which returns at once because doingClearFocus is set.
		/// </summary>
		public bool Log_hourIsFocused {
			get
			{
				return mLog_hourIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mLog_hourIsFocused = value;
				RaiseNonRPSPropertyChanged("Log_hourIsFocused");
			}
		}
		
		public bool Log_minuteIsFocused {
			get
			{
				return mLog_minuteIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mLog_minuteIsFocused = value;
				RaiseNonRPSPropertyChanged("Log_minuteIsFocused");
			}
		}
		
		public bool Domain_timeoutIsFocused {
			get
			{
				return mDomain_timeoutIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mDomain_timeoutIsFocused = value;
				RaiseNonRPSPropertyChanged("Domain_timeoutIsFocused");
			}
		}
		
		public bool Number_of_active_domainsIsFocused {
			get
			{
				return mNumber_of_active_domainsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_of_active_domainsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_of_active_domainsIsFocused");
			}
		}
		
		public bool Max_active_domainsIsFocused {
			get
			{
				return mMax_active_domainsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mMax_active_domainsIsFocused = value;
				RaiseNonRPSPropertyChanged("Max_active_domainsIsFocused");
			}
		}
		
		public bool Log_file_expire_daysIsFocused {
			get
			{
				return mLog_file_expire_daysIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mLog_file_expire_daysIsFocused = value;
				RaiseNonRPSPropertyChanged("Log_file_expire_daysIsFocused");
			}
		}
		
		public bool Number_of_log_filesIsFocused {
			get
			{
				return mNumber_of_log_filesIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_of_log_filesIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_of_log_filesIsFocused");
			}
		}
		
		public bool Number_exec_callsIsFocused {
			get
			{
				return mNumber_exec_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_exec_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_exec_callsIsFocused");
			}
		}
		
		public bool Number_select_callsIsFocused {
			get
			{
				return mNumber_select_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_select_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_select_callsIsFocused");
			}
		}
		
		public bool Number_delete_callsIsFocused {
			get
			{
				return mNumber_delete_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_delete_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_delete_callsIsFocused");
			}
		}
		
		public bool Number_insert_callsIsFocused {
			get
			{
				return mNumber_insert_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_insert_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_insert_callsIsFocused");
			}
		}
		
		public bool Number_update_callsIsFocused {
			get
			{
				return mNumber_update_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mNumber_update_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Number_update_callsIsFocused");
			}
		}
		
		public bool Total_callsIsFocused {
			get
			{
				return mTotal_callsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mTotal_callsIsFocused = value;
				RaiseNonRPSPropertyChanged("Total_callsIsFocused");
			}
		}
		
		public bool Min_response_timeIsFocused {
			get
			{
				return mMin_response_timeIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mMin_response_timeIsFocused = value;
				RaiseNonRPSPropertyChanged("Min_response_timeIsFocused");
			}
		}
		
		public bool Max_response_timeIsFocused {
			get
			{
				return mMax_response_timeIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mMax_response_timeIsFocused = value;
				RaiseNonRPSPropertyChanged("Max_response_timeIsFocused");
			}
		}
		
		public bool Agv_response_timeIsFocused {
			get
			{
				return mAgv_response_timeIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mAgv_response_timeIsFocused = value;
				RaiseNonRPSPropertyChanged("Agv_response_timeIsFocused");
			}
		}
		
		public bool Client_server_timeoutsIsFocused {
			get
			{
				return mClient_server_timeoutsIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mClient_server_timeoutsIsFocused = value;
				RaiseNonRPSPropertyChanged("Client_server_timeoutsIsFocused");
			}
		}
		
		public bool Bytes_recievedIsFocused {
			get
			{
				return mBytes_recievedIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mBytes_recievedIsFocused = value;
				RaiseNonRPSPropertyChanged("Bytes_recievedIsFocused");
			}
		}
		
		public bool Bytes_sentIsFocused {
			get
			{
				return mBytes_sentIsFocused;
			}
			
			[param: In]
			set
			{
				clearFocus();
				mBytes_sentIsFocused = value;
				RaiseNonRPSPropertyChanged("Bytes_sentIsFocused");
			}
		}
		
		/// <summary>
		/// Read-only state, like enabled state, is kept by the base class per field index. Index 1
		/// here must match Log_date's position in mStaticFieldList.
		/// </summary>
		public bool Log_dateIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(1);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(1, value);
				RaiseNonRPSPropertyChanged("Log_dateIsReadOnly");
			}
		}

		public bool Log_hourIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(2);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(2, value);
				RaiseNonRPSPropertyChanged("Log_hourIsReadOnly");
			}
		}

		public bool Log_minuteIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(3);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(3, value);
				RaiseNonRPSPropertyChanged("Log_minuteIsReadOnly");
			}
		}

		public bool Domain_timeoutIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(4);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(4, value);
				RaiseNonRPSPropertyChanged("Domain_timeoutIsReadOnly");
			}
		}

		public bool Number_of_active_domainsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(5);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(5, value);
				RaiseNonRPSPropertyChanged("Number_of_active_domainsIsReadOnly");
			}
		}

		public bool Max_active_domainsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(6);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(6, value);
				RaiseNonRPSPropertyChanged("Max_active_domainsIsReadOnly");
			}
		}

		public bool Log_file_expire_daysIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(7);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(7, value);
				RaiseNonRPSPropertyChanged("Log_file_expire_daysIsReadOnly");
			}
		}

		public bool Number_of_log_filesIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(8);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(8, value);
				RaiseNonRPSPropertyChanged("Number_of_log_filesIsReadOnly");
			}
		}

		public bool Number_exec_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(9);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(9, value);
				RaiseNonRPSPropertyChanged("Number_exec_callsIsReadOnly");
			}
		}

		public bool Number_select_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(10);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(10, value);
				RaiseNonRPSPropertyChanged("Number_select_callsIsReadOnly");
			}
		}

		public bool Number_delete_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(11);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(11, value);
				RaiseNonRPSPropertyChanged("Number_delete_callsIsReadOnly");
			}
		}

		public bool Number_insert_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(12);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(12, value);
				RaiseNonRPSPropertyChanged("Number_insert_callsIsReadOnly");
			}
		}

		public bool Number_update_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(13);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(13, value);
				RaiseNonRPSPropertyChanged("Number_update_callsIsReadOnly");
			}
		}

		public bool Total_callsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(14);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(14, value);
				RaiseNonRPSPropertyChanged("Total_callsIsReadOnly");
			}
		}

		public bool Min_response_timeIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(15);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(15, value);
				RaiseNonRPSPropertyChanged("Min_response_timeIsReadOnly");
			}
		}

		public bool Max_response_timeIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(16);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(16, value);
				RaiseNonRPSPropertyChanged("Max_response_timeIsReadOnly");
			}
		}

		public bool Agv_response_timeIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(17);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(17, value);
				RaiseNonRPSPropertyChanged("Agv_response_timeIsReadOnly");
			}
		}

		public bool Client_server_timeoutsIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(18);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(18, value);
				RaiseNonRPSPropertyChanged("Client_server_timeoutsIsReadOnly");
			}
		}

		public bool Bytes_recievedIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(19);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(19, value);
				RaiseNonRPSPropertyChanged("Bytes_recievedIsReadOnly");
			}
		}

		public bool Bytes_sentIsReadOnly
		{
			get
			{
				return GetFieldReadOnlyState(20);
			}
			[param: In]
			set
			{
				SetFieldReadOnlyState(20, value);
				RaiseNonRPSPropertyChanged("Bytes_sentIsReadOnly");
			}
		}
		#endregion

		#region Field focus support
		/// <summary>
		/// Backing flags for the IsFocused properties, one per field. They are not part of the
		/// record buffer, and without JsonProperty they are not serialized.
		/// </summary>
		private bool mLog_dateIsFocused;
		private bool mLog_hourIsFocused;
		private bool mLog_minuteIsFocused;
		private bool mDomain_timeoutIsFocused;
		private bool mNumber_of_active_domainsIsFocused;
		private bool mMax_active_domainsIsFocused;
		private bool mLog_file_expire_daysIsFocused;
		private bool mNumber_of_log_filesIsFocused;
		private bool mNumber_exec_callsIsFocused;
		private bool mNumber_select_callsIsFocused;
		private bool mNumber_delete_callsIsFocused;
		private bool mNumber_insert_callsIsFocused;
		private bool mNumber_update_callsIsFocused;
		private bool mTotal_callsIsFocused;
		private bool mMin_response_timeIsFocused;
		private bool mMax_response_timeIsFocused;
		private bool mAgv_response_timeIsFocused;
		private bool mClient_server_timeoutsIsFocused;
		private bool mBytes_recievedIsFocused;
		private bool mBytes_sentIsFocused;
		/// <summary>
		/// Re-entrancy guard for clearFocus. While it is true, the IsFocused setters that
		/// clearFocus itself calls skip their own clearing.
		/// </summary>
		private bool doingClearFocus;

		private void clearFocus()
		{
			// Example: Log_hourIsFocused is true and Log_dateIsFocused is set to true. The call
			// enters here, raises the guard and assigns Log_hourIsFocused = false, whose setter
			// calls clearFocus; that call returns at once. The guard is then lowered, and the
			// outer setter stores true for Log_date.
			if (!doingClearFocus)
			{
				doingClearFocus = true;
				// Only flags that are currently true are reset, so fields already false raise no
				// change notification.
				if (this.Log_dateIsFocused)
				{
					this.Log_dateIsFocused = false;
				}
				if (this.Log_hourIsFocused)
				{
					this.Log_hourIsFocused = false;
				}
				if (this.Log_minuteIsFocused)
				{
					this.Log_minuteIsFocused = false;
				}
				if (this.Domain_timeoutIsFocused)
				{
					this.Domain_timeoutIsFocused = false;
				}
				if (this.Number_of_active_domainsIsFocused)
				{
					this.Number_of_active_domainsIsFocused = false;
				}
				if (this.Max_active_domainsIsFocused)
				{
					this.Max_active_domainsIsFocused = false;
				}
				if (this.Log_file_expire_daysIsFocused)
				{
					this.Log_file_expire_daysIsFocused = false;
				}
				if (this.Number_of_log_filesIsFocused)
				{
					this.Number_of_log_filesIsFocused = false;
				}
				if (this.Number_exec_callsIsFocused)
				{
					this.Number_exec_callsIsFocused = false;
				}
				if (this.Number_select_callsIsFocused)
				{
					this.Number_select_callsIsFocused = false;
				}
				if (this.Number_delete_callsIsFocused)
				{
					this.Number_delete_callsIsFocused = false;
				}
				if (this.Number_insert_callsIsFocused)
				{
					this.Number_insert_callsIsFocused = false;
				}
				if (this.Number_update_callsIsFocused)
				{
					this.Number_update_callsIsFocused = false;
				}
				if (this.Total_callsIsFocused)
				{
					this.Total_callsIsFocused = false;
				}
				if (this.Min_response_timeIsFocused)
				{
					this.Min_response_timeIsFocused = false;
				}
				if (this.Max_response_timeIsFocused)
				{
					this.Max_response_timeIsFocused = false;
				}
				if (this.Agv_response_timeIsFocused)
				{
					this.Agv_response_timeIsFocused = false;
				}
				if (this.Client_server_timeoutsIsFocused)
				{
					this.Client_server_timeoutsIsFocused = false;
				}
				if (this.Bytes_recievedIsFocused)
				{
					this.Bytes_recievedIsFocused = false;
				}
				if (this.Bytes_sentIsFocused)
				{
					this.Bytes_sentIsFocused = false;
				}
				// Lowered after the sweep so the next IsFocused assignment can clear again.
				doingClearFocus = false;
			}
		}

		/// <summary>
		/// fldName is used both as the key for setErrorDetails and as the property name raised. It
		/// must therefore be a property name such as "Log_date" for bindings on that property to
		/// refresh.
		/// </summary>
		public void FieldErrorDetails([In]string fldName, [In]string errorText)
		{
			setErrorDetails(fldName, errorText);
			RaisePropertyChanged(fldName);
		}
		/// <summary>
		/// Clears a field's error through SetFieldValid, the same call the SynergyRecord setter
		/// makes with property names, and then notifies that property.
		/// </summary>
		public void FieldValidDetails([In]string fldName)
		{
			SetFieldValid(fldName);
			RaisePropertyChanged(fldName);
		}
		#endregion

		#region UI sorting
		/// <summary>
		/// colName is a property name such as "Log_date", not the upper-case name used by
		/// SetFieldFocusFlag. Both objects are cast to Pulse_Data, so any other type throws
		/// InvalidCastException. A null argument passes the cast and fails on the first property
		/// read. Names that match no field go to CustomCompareObjects.
		/// </summary>
		public override int CompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
		{
			var result = 0;
			
			if (colName == "Log_date")
			{
				// Equal values give 0 in either direction. Otherwise the sign depends on both the
				// comparison and sortDir. With Ascending, obj1 = 5 and obj2 = 3 yields -1, and 3
				// against 5 yields 1. With Descending, the same pairs yield 1 and -1.
				if (((Pulse_Data)obj1).Log_date == ((Pulse_Data)obj2).Log_date)
				{
					result = 0;
				}
				else
				{
					if (((Pulse_Data)obj1).Log_date > ((Pulse_Data)obj2).Log_date)
					{
						if (sortDir == SynergySortOrder.Ascending)
						{
							result = -1;
						}
						else
						{
							result = 1;
						}
					}
					else
					{
						// This branch is reached when the values are neither equal nor is obj1
						// greater under the descriptor's operators. Any sortDir other than
						// Descending yields 1 here.
						if (sortDir == SynergySortOrder.Descending)
						{
							result = -1;
						}
						else
						{
							result = 1;
						}
					}
				}
			}
			else
			{
				
				if (colName == "Log_hour")
				{
					// Every column below repeats the Log_date block with its own property, so any
					// change to the sign rules has to be made in all twenty blocks.
					if (((Pulse_Data)obj1).Log_hour == ((Pulse_Data)obj2).Log_hour)
					{
						result = 0;
					}
					else
					{
						if (((Pulse_Data)obj1).Log_hour > ((Pulse_Data)obj2).Log_hour)
						{
							if (sortDir == SynergySortOrder.Ascending)
							{
								result = -1;
							}
							else
							{
								result = 1;
							}
						}
						else
						{
							if (sortDir == SynergySortOrder.Descending)
							{
								result = -1;
							}
							else
							{
								result = 1;
							}
						}
					}
				}
				else
				{
					
					if (colName == "Log_minute")
					{
						if (((Pulse_Data)obj1).Log_minute == ((Pulse_Data)obj2).Log_minute)
						{
							result = 0;
						}
						else
						{
							if (((Pulse_Data)obj1).Log_minute > ((Pulse_Data)obj2).Log_minute)
							{
								if (sortDir == SynergySortOrder.Ascending)
								{
									result = -1;
								}
								else
								{
									result = 1;
								}
							}
							else
							{
								if (sortDir == SynergySortOrder.Descending)
								{
									result = -1;
								}
								else
								{
									result = 1;
								}
							}
						}
					}
					else
					{
						
						if (colName == "Domain_timeout")
						{
							if (((Pulse_Data)obj1).Domain_timeout == ((Pulse_Data)obj2).Domain_timeout)
							{
								result = 0;
							}
							else
							{
								if (((Pulse_Data)obj1).Domain_timeout > ((Pulse_Data)obj2).Domain_timeout)
								{
									if (sortDir == SynergySortOrder.Ascending)
									{
										result = -1;
									}
									else
									{
										result = 1;
									}
								}
								else
								{
									if (sortDir == SynergySortOrder.Descending)
									{
										result = -1;
									}
									else
									{
										result = 1;
									}
								}
							}
						}
						else
						{
							
							if (colName == "Number_of_active_domains")
							{
								if (((Pulse_Data)obj1).Number_of_active_domains == ((Pulse_Data)obj2).Number_of_active_domains)
								{
									result = 0;
								}
								else
								{
									if (((Pulse_Data)obj1).Number_of_active_domains > ((Pulse_Data)obj2).Number_of_active_domains)
									{
										if (sortDir == SynergySortOrder.Ascending)
										{
											result = -1;
										}
										else
										{
											result = 1;
										}
									}
									else
									{
										if (sortDir == SynergySortOrder.Descending)
										{
											result = -1;
										}
										else
										{
											result = 1;
										}
									}
								}
							}
							else
							{
								
								if (colName == "Max_active_domains")
								{
									if (((Pulse_Data)obj1).Max_active_domains == ((Pulse_Data)obj2).Max_active_domains)
									{
										result = 0;
									}
									else
									{
										if (((Pulse_Data)obj1).Max_active_domains > ((Pulse_Data)obj2).Max_active_domains)
										{
											if (sortDir == SynergySortOrder.Ascending)
											{
												result = -1;
											}
											else
											{
												result = 1;
											}
										}
										else
										{
											if (sortDir == SynergySortOrder.Descending)
											{
												result = -1;
											}
											else
											{
												result = 1;
											}
										}
									}
								}
								else
								{
									
									if (colName == "Log_file_expire_days")
									{
										if (((Pulse_Data)obj1).Log_file_expire_days == ((Pulse_Data)obj2).Log_file_expire_days)
										{
											result = 0;
										}
										else
										{
											if (((Pulse_Data)obj1).Log_file_expire_days > ((Pulse_Data)obj2).Log_file_expire_days)
											{
												if (sortDir == SynergySortOrder.Ascending)
												{
													result = -1;
												}
												else
												{
													result = 1;
												}
											}
											else
											{
												if (sortDir == SynergySortOrder.Descending)
												{
													result = -1;
												}
												else
												{
													result = 1;
												}
											}
										}
									}
									else
									{
										
										if (colName == "Number_of_log_files")
										{
											if (((Pulse_Data)obj1).Number_of_log_files == ((Pulse_Data)obj2).Number_of_log_files)
											{
												result = 0;
											}
											else
											{
												if (((Pulse_Data)obj1).Number_of_log_files > ((Pulse_Data)obj2).Number_of_log_files)
												{
													if (sortDir == SynergySortOrder.Ascending)
													{
														result = -1;
													}
													else
													{
														result = 1;
													}
												}
												else
												{
													if (sortDir == SynergySortOrder.Descending)
													{
														result = -1;
													}
													else
													{
														result = 1;
													}
												}
											}
										}
										else
										{
											
											if (colName == "Number_exec_calls")
											{
												if (((Pulse_Data)obj1).Number_exec_calls == ((Pulse_Data)obj2).Number_exec_calls)
												{
													result = 0;
												}
												else
												{
													if (((Pulse_Data)obj1).Number_exec_calls > ((Pulse_Data)obj2).Number_exec_calls)
													{
														if (sortDir == SynergySortOrder.Ascending)
														{
															result = -1;
														}
														else
														{
															result = 1;
														}
													}
													else
													{
														if (sortDir == SynergySortOrder.Descending)
														{
															result = -1;
														}
														else
														{
															result = 1;
														}
													}
												}
											}
											else
											{
												
												if (colName == "Number_select_calls")
												{
													if (((Pulse_Data)obj1).Number_select_calls == ((Pulse_Data)obj2).Number_select_calls)
													{
														result = 0;
													}
													else
													{
														if (((Pulse_Data)obj1).Number_select_calls > ((Pulse_Data)obj2).Number_select_calls)
														{
															if (sortDir == SynergySortOrder.Ascending)
															{
																result = -1;
															}
															else
															{
																result = 1;
															}
														}
														else
														{
															if (sortDir == SynergySortOrder.Descending)
															{
																result = -1;
															}
															else
															{
																result = 1;
															}
														}
													}
												}
												else
												{
													
													if (colName == "Number_delete_calls")
													{
														if (((Pulse_Data)obj1).Number_delete_calls == ((Pulse_Data)obj2).Number_delete_calls)
														{
															result = 0;
														}
														else
														{
															if (((Pulse_Data)obj1).Number_delete_calls > ((Pulse_Data)obj2).Number_delete_calls)
															{
																if (sortDir == SynergySortOrder.Ascending)
																{
																	result = -1;
																}
																else
																{
																	result = 1;
																}
															}
															else
															{
																if (sortDir == SynergySortOrder.Descending)
																{
																	result = -1;
																}
																else
																{
																	result = 1;
																}
															}
														}
													}
													else
													{
														
														if (colName == "Number_insert_calls")
														{
															if (((Pulse_Data)obj1).Number_insert_calls == ((Pulse_Data)obj2).Number_insert_calls)
															{
																result = 0;
															}
															else
															{
																if (((Pulse_Data)obj1).Number_insert_calls > ((Pulse_Data)obj2).Number_insert_calls)
																{
																	if (sortDir == SynergySortOrder.Ascending)
																	{
																		result = -1;
																	}
																	else
																	{
																		result = 1;
																	}
																}
																else
																{
																	if (sortDir == SynergySortOrder.Descending)
																	{
																		result = -1;
																	}
																	else
																	{
																		result = 1;
																	}
																}
															}
														}
														else
														{
															
															if (colName == "Number_update_calls")
															{
																if (((Pulse_Data)obj1).Number_update_calls == ((Pulse_Data)obj2).Number_update_calls)
																{
																	result = 0;
																}
																else
																{
																	if (((Pulse_Data)obj1).Number_update_calls > ((Pulse_Data)obj2).Number_update_calls)
																	{
																		if (sortDir == SynergySortOrder.Ascending)
																		{
																			result = -1;
																		}
																		else
																		{
																			result = 1;
																		}
																	}
																	else
																	{
																		if (sortDir == SynergySortOrder.Descending)
																		{
																			result = -1;
																		}
																		else
																		{
																			result = 1;
																		}
																	}
																}
															}
															else
															{
																
																if (colName == "Total_calls")
																{
																	if (((Pulse_Data)obj1).Total_calls == ((Pulse_Data)obj2).Total_calls)
																	{
																		result = 0;
																	}
																	else
																	{
																		if (((Pulse_Data)obj1).Total_calls > ((Pulse_Data)obj2).Total_calls)
																		{
																			if (sortDir == SynergySortOrder.Ascending)
																			{
																				result = -1;
																			}
																			else
																			{
																				result = 1;
																			}
																		}
																		else
																		{
																			if (sortDir == SynergySortOrder.Descending)
																			{
																				result = -1;
																			}
																			else
																			{
																				result = 1;
																			}
																		}
																	}
																}
																else
																{
																	
																	if (colName == "Min_response_time")
																	{
																		// Implied-decimal columns compare through
																		// ImpliedDecimalDesc's operators instead of
																		// IntegerDesc's, with the same sign rules.
																		if (((Pulse_Data)obj1).Min_response_time == ((Pulse_Data)obj2).Min_response_time)
																		{
																			result = 0;
																		}
																		else
																		{
																			if (((Pulse_Data)obj1).Min_response_time > ((Pulse_Data)obj2).Min_response_time)
																			{
																				if (sortDir == SynergySortOrder.Ascending)
																				{
																					result = -1;
																				}
																				else
																				{
																					result = 1;
																				}
																			}
																			else
																			{
																				if (sortDir == SynergySortOrder.Descending)
																				{
																					result = -1;
																				}
																				else
																				{
																					result = 1;
																				}
																			}
																		}
																	}
																	else
																	{
																		
																		if (colName == "Max_response_time")
																		{
																			if (((Pulse_Data)obj1).Max_response_time == ((Pulse_Data)obj2).Max_response_time)
																			{
																				result = 0;
																			}
																			else
																			{
																				if (((Pulse_Data)obj1).Max_response_time > ((Pulse_Data)obj2).Max_response_time)
																				{
																					if (sortDir == SynergySortOrder.Ascending)
																					{
																						result = -1;
																					}
																					else
																					{
																						result = 1;
																					}
																				}
																				else
																				{
																					if (sortDir == SynergySortOrder.Descending)
																					{
																						result = -1;
																					}
																					else
																					{
																						result = 1;
																					}
																				}
																			}
																		}
																		else
																		{
																			
																			if (colName == "Agv_response_time")
																			{
																				if (((Pulse_Data)obj1).Agv_response_time == ((Pulse_Data)obj2).Agv_response_time)
																				{
																					result = 0;
																				}
																				else
																				{
																					if (((Pulse_Data)obj1).Agv_response_time > ((Pulse_Data)obj2).Agv_response_time)
																					{
																						if (sortDir == SynergySortOrder.Ascending)
																						{
																							result = -1;
																						}
																						else
																						{
																							result = 1;
																						}
																					}
																					else
																					{
																						if (sortDir == SynergySortOrder.Descending)
																						{
																							result = -1;
																						}
																						else
																						{
																							result = 1;
																						}
																					}
																				}
																			}
																			else
																			{
																				
																				if (colName == "Client_server_timeouts")
																				{
																					if (((Pulse_Data)obj1).Client_server_timeouts == ((Pulse_Data)obj2).Client_server_timeouts)
																					{
																						result = 0;
																					}
																					else
																					{
																						if (((Pulse_Data)obj1).Client_server_timeouts > ((Pulse_Data)obj2).Client_server_timeouts)
																						{
																							if (sortDir == SynergySortOrder.Ascending)
																							{
																								result = -1;
																							}
																							else
																							{
																								result = 1;
																							}
																						}
																						else
																						{
																							if (sortDir == SynergySortOrder.Descending)
																							{
																								result = -1;
																							}
																							else
																							{
																								result = 1;
																							}
																						}
																					}
																				}
																				else
																				{
																					
																					if (colName == "Bytes_recieved")
																					{
																						if (((Pulse_Data)obj1).Bytes_recieved == ((Pulse_Data)obj2).Bytes_recieved)
																						{
																							result = 0;
																						}
																						else
																						{
																							if (((Pulse_Data)obj1).Bytes_recieved > ((Pulse_Data)obj2).Bytes_recieved)
																							{
																								if (sortDir == SynergySortOrder.Ascending)
																								{
																									result = -1;
																								}
																								else
																								{
																									result = 1;
																								}
																							}
																							else
																							{
																								if (sortDir == SynergySortOrder.Descending)
																								{
																									result = -1;
																								}
																								else
																								{
																									result = 1;
																								}
																							}
																						}
																					}
																					else
																					{
																						
																						if (colName == "Bytes_sent")
																						{
																							if (((Pulse_Data)obj1).Bytes_sent == ((Pulse_Data)obj2).Bytes_sent)
																							{
																								result = 0;
																							}
																							else
																							{
																								if (((Pulse_Data)obj1).Bytes_sent > ((Pulse_Data)obj2).Bytes_sent)
																								{
																									if (sortDir == SynergySortOrder.Ascending)
																									{
																										result = -1;
																									}
																									else
																									{
																										result = 1;
																									}
																								}
																								else
																								{
																									if (sortDir == SynergySortOrder.Descending)
																									{
																										result = -1;
																									}
																									else
																									{
																										result = 1;
																									}
																								}
																							}
																						}
																						else
																						{
																							// Names that match no field, including null, reach
																							// here with the original arguments, uncast.
																							result = CustomCompareObjects(obj1, obj2, colName, sortDir);
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			// Every path assigns result exactly once before this return.
			return result;
		}
		#endregion

		/// <summary>
		/// With MemberSerialization.OptIn on the class, this is the only member Json.NET
		/// serializes, and as a byte array it is written as a Base64 string. SynergyMemberInfo
		/// points at this property by name.
		/// </summary>
		[JsonProperty]
		public byte[] SerializableSynergyRecord
		{
			get
			{
				// Builds a managed snapshot of the record in clsstrPulse by converting each field
				// through the instance converters, then flattens that snapshot into bytes. The
				// converters must already exist; every constructor creates them through
				// CreateConverters.
				clsstrPulse tmpSTRUCT = new clsstrPulse();
				// The date is converted only when the date field tests true through its bool
				// conversion. Otherwise csLog_date keeps default(DateTime), and that is what the
				// byte stream then carries. A null result from the converter also becomes that
				// default through GetValueOrDefault.
				if (RecordHandle.Record.pulse_main.str_log_date)
				{
					DateTime? logDate = (DateTime?)mDateConveter.Convert((DecimalDesc)RecordHandle.Record.pulse_main.str_log_date.ValueCopy(), null, "FORMAT:YYYYMMDD|NODEFAULTODAY", null);
					tmpSTRUCT.csLog_date = logDate.GetValueOrDefault();
				}
				// Convert returns object, so (int) is an unbox and succeeds only if the converter
				// returned a boxed int. The narrowing to short then fits the 0 to 32767 range
				// registered for this 2-byte field.
				tmpSTRUCT.csLog_hour = (short)(int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_log_hour.ValueCopy(), null, null, null);
				tmpSTRUCT.csLog_minute = (short)(int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_log_minute.ValueCopy(), null, null, null);
				// The 4-byte fields unbox directly to int, matching the 2147483647 cap registered
				// for them.
				tmpSTRUCT.csDomain_timeout = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_domain_timeout.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_of_active_domains = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_of_active_domains.ValueCopy(), null, null, null);
				tmpSTRUCT.csMax_active_domains = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_max_active_domains.ValueCopy(), null, null, null);
				tmpSTRUCT.csLog_file_expire_days = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_log_file_expire_days.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_of_log_files = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_of_log_files.ValueCopy(), null, null, null);
				// The 8-byte fields use the long converter and unbox to long. An unbox to long
				// throws InvalidCastException on a boxed int, so the converter and the cast must
				// agree.
				tmpSTRUCT.csNumber_exec_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_exec_calls.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_select_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_select_calls.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_delete_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_delete_calls.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_insert_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_insert_calls.ValueCopy(), null, null, null);
				tmpSTRUCT.csNumber_update_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_number_update_calls.ValueCopy(), null, null, null);
				tmpSTRUCT.csTotal_calls = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_total_calls.ValueCopy(), null, null, null);
				// Implied decimals are unboxed to decimal, which holds the registered maximum of
				// 9999.999999 with all six places.
				tmpSTRUCT.csMin_response_time = (decimal)mImpliedDecimalConveter.Convert((ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_min_response_time.ValueCopy(), null, null, null);
				tmpSTRUCT.csMax_response_time = (decimal)mImpliedDecimalConveter.Convert((ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_max_response_time.ValueCopy(), null, null, null);
				tmpSTRUCT.csAgv_response_time = (decimal)mImpliedDecimalConveter.Convert((ImpliedDecimalDesc)RecordHandle.Record.pulse_main.str_agv_response_time.ValueCopy(), null, null, null);
				tmpSTRUCT.csClient_server_timeouts = (int)mIntegerConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_client_server_timeouts.ValueCopy(), null, null, null);
				tmpSTRUCT.csBytes_recieved = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_bytes_recieved.ValueCopy(), null, null, null);
				tmpSTRUCT.csBytes_sent = (long)mLongConveter.Convert((IntegerDesc)RecordHandle.Record.pulse_main.str_bytes_sent.ValueCopy(), null, null, null);
				// The order of the conversions above has no effect on the result;
				// structureToByteArray alone fixes the byte layout.
				return structureToByteArray(tmpSTRUCT);
			}
			[param: In]
			set
			{
				// Parses the blob back into clsstrPulse and stores every field through
				// ConvertBack. The stores go straight to the record, so no property change,
				// validation or SynergyRecord change is raised, and OriginalSynergyRecord is not
				// touched.
				clsstrPulse tmpSTRUCT = byteArrayToStructure(value);
				// The date is always written back, even in a case where the getter skipped it. A
				// blob made from a record whose date tested false carries default(DateTime), and
				// that value goes to ConvertBack as it is.
				RecordHandle.Record.pulse_main.str_log_date.Store((DecimalDesc)mDateConveter.ConvertBack(tmpSTRUCT.csLog_date, null, "FORMAT:YYYYMMDD|NODEFAULTODAY", null));
				RecordHandle.Record.pulse_main.str_log_hour.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csLog_hour, null, null, null));
				RecordHandle.Record.pulse_main.str_log_minute.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csLog_minute, null, null, null));
				RecordHandle.Record.pulse_main.str_domain_timeout.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csDomain_timeout, null, null, null));
				RecordHandle.Record.pulse_main.str_number_of_active_domains.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csNumber_of_active_domains, null, null, null));
				RecordHandle.Record.pulse_main.str_max_active_domains.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csMax_active_domains, null, null, null));
				RecordHandle.Record.pulse_main.str_log_file_expire_days.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csLog_file_expire_days, null, null, null));
				RecordHandle.Record.pulse_main.str_number_of_log_files.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csNumber_of_log_files, null, null, null));
				RecordHandle.Record.pulse_main.str_number_exec_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csNumber_exec_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_number_select_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csNumber_select_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_number_delete_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csNumber_delete_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_number_insert_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csNumber_insert_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_number_update_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csNumber_update_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_total_calls.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csTotal_calls, null, null, null));
				RecordHandle.Record.pulse_main.str_min_response_time.Store((ImpliedDecimalDesc)mImpliedDecimalConveter.ConvertBack(tmpSTRUCT.csMin_response_time, null, null, null));
				RecordHandle.Record.pulse_main.str_max_response_time.Store((ImpliedDecimalDesc)mImpliedDecimalConveter.ConvertBack(tmpSTRUCT.csMax_response_time, null, null, null));
				RecordHandle.Record.pulse_main.str_agv_response_time.Store((ImpliedDecimalDesc)mImpliedDecimalConveter.ConvertBack(tmpSTRUCT.csAgv_response_time, null, null, null));
				RecordHandle.Record.pulse_main.str_client_server_timeouts.Store((IntegerDesc)mIntegerConveter.ConvertBack(tmpSTRUCT.csClient_server_timeouts, null, null, null));
				RecordHandle.Record.pulse_main.str_bytes_recieved.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csBytes_recieved, null, null, null));
				RecordHandle.Record.pulse_main.str_bytes_sent.Store((IntegerDesc)mLongConveter.ConvertBack(tmpSTRUCT.csBytes_sent, null, null, null));
			}
		}
	
		/// <summary>
		/// Writes twenty length-prefixed strings with BinaryWriter.Write(string), which encodes
		/// UTF-8 with a 7-bit encoded length. Numbers go through ToString() under the current
		/// culture, so the decimal separator in the response times follows that culture.
		/// </summary>
		private static byte[] structureToByteArray([In] clsstrPulse tmpSTRUCT)
		{
			BinaryWriter binWrite;
			MemoryStream stream = new MemoryStream();
			using (binWrite = new BinaryWriter(stream))
			{
				if ((tmpSTRUCT.csLog_date.Ticks >= DateTime.MinValue.Ticks) && (tmpSTRUCT.csLog_date.Ticks <= DateTime.MaxValue.Ticks))
				{
					// Quoted separators keep the written date independent of culture date
					// separators. Milliseconds are kept, but any finer ticks are dropped.
					binWrite.Write(tmpSTRUCT.csLog_date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff"));
				}
				else
				{
					// An empty string here makes byteArrayToStructure leave csLog_date at its
					// default.
					binWrite.Write("");
				}
				binWrite.Write(tmpSTRUCT.csLog_hour.ToString());
				binWrite.Write(tmpSTRUCT.csLog_minute.ToString());
				binWrite.Write(tmpSTRUCT.csDomain_timeout.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_of_active_domains.ToString());
				binWrite.Write(tmpSTRUCT.csMax_active_domains.ToString());
				binWrite.Write(tmpSTRUCT.csLog_file_expire_days.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_of_log_files.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_exec_calls.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_select_calls.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_delete_calls.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_insert_calls.ToString());
				binWrite.Write(tmpSTRUCT.csNumber_update_calls.ToString());
				binWrite.Write(tmpSTRUCT.csTotal_calls.ToString());
				binWrite.Write(tmpSTRUCT.csMin_response_time.ToString());
				binWrite.Write(tmpSTRUCT.csMax_response_time.ToString());
				binWrite.Write(tmpSTRUCT.csAgv_response_time.ToString());
				binWrite.Write(tmpSTRUCT.csClient_server_timeouts.ToString());
				binWrite.Write(tmpSTRUCT.csBytes_recieved.ToString());
				binWrite.Write(tmpSTRUCT.csBytes_sent.ToString());
			}
			// ToArray is called after the using block has disposed the writer and, with it, the
			// MemoryStream. MemoryStream.ToArray still returns the contents of a closed stream.
			return stream.ToArray();
		}

		/// <summary>
		/// Reads the strings back in exactly the order structureToByteArray wrote them; adding,
		/// removing or reordering a field in one method without the other shifts every later value.
		/// An array that is too short raises EndOfStreamException, and text that is not numeric
		/// makes Convert throw FormatException.
		/// </summary>
		private static clsstrPulse byteArrayToStructure([In]byte[] bytearray)
		{
			string tmpStr;
			BinaryReader binRead;
			clsstrPulse tmpSTRUCT = new clsstrPulse();
			MemoryStream stream = new MemoryStream(bytearray);
			using (binRead = new BinaryReader(stream))
			{
				tmpStr = binRead.ReadString();
				// Only the date accepts an empty string. Every numeric field must parse, and a
				// value outside the target type, such as 40000 for a short, raises
				// OverflowException.
				if (tmpStr.Length > 0)
				{
					// Convert.ToDateTime parses using the current culture's rules.
					tmpSTRUCT.csLog_date = Convert.ToDateTime(tmpStr);
				}
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csLog_hour = Convert.ToInt16(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csLog_minute = Convert.ToInt16(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csDomain_timeout = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_of_active_domains = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csMax_active_domains = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csLog_file_expire_days = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_of_log_files = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_exec_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_select_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_delete_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_insert_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csNumber_update_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csTotal_calls = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				// Convert.ToDecimal also uses the current culture, which must agree with the
				// culture that produced the text; otherwise the decimal separator is misread or
				// parsing fails.
				tmpSTRUCT.csMin_response_time = Convert.ToDecimal(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csMax_response_time = Convert.ToDecimal(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csAgv_response_time = Convert.ToDecimal(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csClient_server_timeouts = Convert.ToInt32(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csBytes_recieved = Convert.ToInt64(tmpStr);
				tmpStr = binRead.ReadString();
				tmpSTRUCT.csBytes_sent = Convert.ToInt64(tmpStr);
			}
			return tmpSTRUCT;
		}

		public override int StructureSize
		{
			get
			{
				// Same 130 as RPSStructureSize and the size of PulseRecordLayout; the allocated
				// buffer is 136.
				return 130;
			}
		}

		private void AllocateBuffer()
		{
			// Requests 136 bytes, the size of PulseBuffer. The 136 here, in the finalizer and in
			// PulseBuffer's StructLayout must stay equal.
			RecordPointer = SysRoutines.malloc2(136);
			// Writing default(PulseBuffer) through a ref view sets every byte the struct covers to
			// zero, before InitRecord or a load runs.
			SysUtil2.MakeRef<PulseBuffer>(RecordPointer) = default(PulseBuffer);
		}

		~Pulse_Data()
		{
			// Runs when the garbage collector finalizes the object, and releases the buffer with
			// the size it was allocated with. The handle's wrapper chain points into this memory,
			// so a RecordHandle must not be kept past the life of its owning Pulse_Data.
			SysRoutines.free2(RecordPointer, 136);
		}

		// Structure used for converting between JSON serializable record format and the Synergy record structure
		[StructLayout(LayoutKind.Sequential, Size = 184)]
		private struct clsstrPulse 
		{
			/// <summary>
			/// Only SerializableSynergyRecord and the two byte-array helpers use this struct,
			/// filling it field by field. Field types follow the converters: short for the two
			/// 2-byte fields, int for the 4-byte fields, long for the 8-byte fields and decimal for
			/// the implied decimals.
			/// </summary>
			public System.DateTime csLog_date;
			public short csLog_hour;
			public short csLog_minute;
			public int csDomain_timeout;
			public int csNumber_of_active_domains;
			public int csMax_active_domains;
			public int csLog_file_expire_days;
			public int csNumber_of_log_files;
			public long csNumber_exec_calls;
			public long csNumber_select_calls;
			public long csNumber_delete_calls;
			public long csNumber_insert_calls;
			public long csNumber_update_calls;
			public long csTotal_calls;
			public decimal csMin_response_time;
			public decimal csMax_response_time;
			public decimal csAgv_response_time;
			public int csClient_server_timeouts;
			public long csBytes_recieved;
			public long csBytes_sent;
		}

		/// <summary>
		/// Managed view over a PulseRecordLayout. Its single member, pulse_main, is the PulseStats
		/// every property reaches as RecordHandle.Record.pulse_main.
		/// </summary>
		[SynRecord(md = -2147483648, sz = 130, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Pulse_Data.#1")]
		public sealed class PulseRecordWrapper
		{
			[SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRPulse", ac = 1)]
			public PulseStats pulse_main;

			public PulseRecordWrapper(ref PulseRecordLayout ptr)
			{
				// PulseStats is built from a ref to the record inside the layout, so it is tied to
				// the same memory the handle was built over.
				pulse_main = new PulseStats(ref ptr.pulse_main);
			}
		}

		/// <summary>
		/// Built by each constructor over the PulseBuffer at RecordPointer; it only passes the
		/// buffer's Layout to a new PulseRecordWrapper.
		/// </summary>
		public sealed class PulseRecordHandle
		{
			public PulseRecordWrapper Record;

			public PulseRecordHandle(ref PulseBuffer buffer)
			{
				Record = new PulseRecordWrapper(ref buffer.Layout);
			}
		}

		/// <summary>
		/// Explicit 130-byte layout that places the record at offset 0. Its size matches the 130 in
		/// StructureSize, InitData and RPSStructureSize.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 130)]
		[SynRecord(md = -2147483648, sz = 130, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Pulse_Data.#1")]
		public struct PulseRecordLayout
		{
			[FieldOffset(0)]
			public PulseRecord pulse_main;
		}

		/// <summary>
		/// Explicit 136-byte struct whose first 130 bytes are the record layout. The remaining 6
		/// bytes are zeroed by AllocateBuffer but lie outside the layout.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 136)]
		public struct PulseBuffer
		{
			[FieldOffset(0)]
			public PulseRecordLayout Layout;
		}
	}
}
