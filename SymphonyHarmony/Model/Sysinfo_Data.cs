namespace Symphony.Harmony.Model
{
	using Newtonsoft.Json;
	using Symphony.Conductor.Converters;
	using Symphony.Conductor.Framework;
	using Symphony.Conductor.Model;
	using Symphony.Harmony.Model;
	using Synergex.SynergyDE;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Runtime.InteropServices;

	///<summary>
	///RPS Structure definition for SYSINFO
	///</summary>
	[JsonObject(MemberSerialization.OptIn)]
	public partial class Sysinfo_Data : DataObjectBase
	{
		/// <summary>
		/// The single property serialized for this type. Renaming SerializableSynergyRecord makes
		/// this lookup yield a null entry.
		/// </summary>
		public static List<MemberInfo> SynergyMemberInfo = new List<MemberInfo>()
		{
			typeof(Sysinfo_Data).GetRuntimeProperty("SerializableSynergyRecord")
		};

		public static string RPSStructureName;
		public static int RPSStructureSize;

		/// <summary>
		/// When true, the SynergyRecord setter does not capture OriginalSynergyRecord. Only the
		/// no-data constructor clears it, so the first record assigned after that constructor
		/// becomes the original.
		/// </summary>
		private bool mDoneSynergyRecordValue = true;
		private SynergyDecimalDateConverter mDateConveter;
		private SynergyAlphaConverter mAlphaConveter;
		private SynergyDecimalConverter mDecimalConveter;
		private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
		private SynergyIntConverter mIntegerConveter;
		private SynergyAlphaYNConverter mAlphaYNConveter;

		private static List<BaseFieldInformation> mStaticFieldList;
		private static Dictionary<String, int> mStaticFieldDictionary;
		private static List<string> mStaticFieldNameList;
		private static List<string> mStaticFieldHeadingList;

		public IntPtr Buffer;
		public RecordAccessor Accessor;

		/// <summary>
		///Set the RPS structure name and size
		/// </summary>
		public static void SetStructureInfo(int pos, int len, int flg)
		{
			RPSStructureName = "SYSINFO";
			// 52 is the record size reported by StructureSize. The unmanaged buffer is 56 bytes
			// (see SysinfoBuffer).
			RPSStructureSize = 52;
		}

		/// <summary>
		///Static constructor
		/// </summary>
		static Sysinfo_Data()
		{
			// Runs once per type, so every instance shares the field lists built below.
			SetStructureInfo(0, 56, 3);

			//String arrays to hold Physical file list, DB fieldname list, and column headings
			mStaticFieldList = new List<BaseFieldInformation>();
			mStaticFieldDictionary = new Dictionary<string, int>();
			mStaticFieldNameList = new List<string>();
			mStaticFieldHeadingList = new List<string>();

			// Positions in these calls are 1-based. API_VERION at 1 for 10 bytes is offset 0–9 in
			// SysInfo, and FRAMEWORK_VERISON at 11 is offset 10.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"API_VERION",
				"Api_verion","","","","API_VERION",1,10,0,0,0,0,"ALPHA",
				false,0.0m,0.0m);
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"FRAMEWORK_VERISON",
				"Framework_verison","","","","FRAMEWORK_VERISON",11,15,0,0,0,0,"ALPHA",
				false,0.0m,0.0m);
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"SYNERGY_VERSION",
				"Synergy_version","","","","SYNERGY_VERSION",26,15,0,0,0,0,"ALPHA",
				false,0.0m,0.0m);
			// The flags are listed as 4-byte BOOLEAN fields at positions 41 and 45, which are
			// offsets 40 and 44 in SysinfoStructure.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"CATALOGUE_EXPOSED",
				"Catalogue_exposed","","","","CATALOGUE_EXPOSED",41,4,0,0,0,0,"BOOLEAN",
				false,0.0m,0.0m);
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"AUTHENTICATION_ENABLED",
				"Authentication_enabled","","","","AUTHENTICATION_ENABLED",45,4,0,0,0,0,"BOOLEAN",
				false,0.0m,0.0m);
			// The domain count is at position 49 (offset 48), 4 bytes, with a range of 0 to
			// 2147483647.
			DataObjectBase.staticSetFieldInfo(mStaticFieldList,mStaticFieldDictionary,"CURRENT_DOMAIN_COUNT",
				"Current_domain_count","","","","CURRENT_DOMAIN_COUNT",49,4,0,0,0,0,"INTEGER",
				false,0.0m,2147483647.0m);

			// Both lists follow field numbers 1–6, the same numbers used by ValidateEnteredData
			// and the enabled, read-only and focus properties.
			mStaticFieldNameList.Add("Api_verion");
			mStaticFieldHeadingList.Add("API_VERION");
			mStaticFieldNameList.Add("Framework_verison");
			mStaticFieldHeadingList.Add("FRAMEWORK_VERISON");
			mStaticFieldNameList.Add("Synergy_version");
			mStaticFieldHeadingList.Add("SYNERGY_VERSION");
			mStaticFieldNameList.Add("Catalogue_exposed");
			mStaticFieldHeadingList.Add("CATALOGUE_EXPOSED");
			mStaticFieldNameList.Add("Authentication_enabled");
			mStaticFieldHeadingList.Add("AUTHENTICATION_ENABLED");
			mStaticFieldNameList.Add("Current_domain_count");
			mStaticFieldHeadingList.Add("Current domain count");
		}

		/// <summary>
		///Create the value converters for this instance
		/// </summary>
		public void CreateConverters(int pos, int len, int flg)
		{
			// Each instance gets its own converters. SerializableSynergyRecord depends on the
			// alpha and integer ones, so it cannot run before this.
			mDateConveter = new SynergyDecimalDateConverter();
			mAlphaConveter = new SynergyAlphaConverter();
			mDecimalConveter = new SynergyDecimalConverter();
			mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
			mIntegerConveter = new SynergyIntConverter();
			mAlphaYNConveter = new SynergyAlphaYNConverter();
		}

		/// <summary>
		///Constructor not supplied a data row
		/// </summary>
		public Sysinfo_Data()
		{
			// Buffer is an instance field, so it is still zero here, and every instance allocates
			// its own 56-byte record.
			if (Buffer == IntPtr.Zero)
			{
				allocateBuffer();
				// The accessor is built after allocation because its descriptors point into
				// Buffer. Building it also resets the record to defaults through the SysInfo ref
				// constructor.
				Accessor = new RecordAccessor(ref SysUtil2.MakeRef<SysinfoBuffer>(Buffer));
				CreateConverters(0, 56, 3);
			}

			//Fill the fieldInformation array and field dictionary
			configureFieldInfo();

			//Set the string array fields
			setFieldNames();

			//Initialize the RPS record
			InitData();

			// Cleared only after InitData, so the next SynergyRecord assignment is saved as
			// OriginalSynergyRecord.
			mDoneSynergyRecordValue = false;

			extendedConstructor();
		}

		/// <summary>
		///Constructor supplied an RPS data row as a string
		/// </summary>
		/// <param name="synRec">data row</param>
		public Sysinfo_Data([In] string synRec)
			: base()
		{
			if (Buffer == IntPtr.Zero)
			{
				allocateBuffer();
				Accessor = new RecordAccessor(ref SysUtil2.MakeRef<SysinfoBuffer>(Buffer));
				CreateConverters(0, 56, 3);
			}

			// The data comes from the caller, so no original copy is captured and the object is
			// marked as not new.
			mDoneSynergyRecordValue = true;

			mIsNew = false;

			//Fill the fieldInformation array and field dictionary
			configureFieldInfo();

			//Set the string array fields
			setFieldNames();

			// Overwrites the whole 52-byte record with the supplied row. The defaults set while
			// building the accessor are replaced.
			Accessor.Record.sysinfo_main.FullRecord.Store(synRec);

			extendedConstructor();
		}

		public Sysinfo_Data([In, SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRSysinfo")]Gen_Couple<SysinfoStructure, SysInfo> synRec)
			: base()
		{
			if (Buffer == IntPtr.Zero)
			{
				allocateBuffer();
				Accessor = new RecordAccessor(ref SysUtil2.MakeRef<SysinfoBuffer>(Buffer));
				CreateConverters(0, 56, 3);
			}

			mDoneSynergyRecordValue = true;

			mIsNew = false;

			//Fill the fieldInformation array and field dictionary
			configureFieldInfo();

			//Set the string array fields
			setFieldNames();

			// Copies the caller's struct bytes into this object's own buffer, so later changes to
			// synRec do not reach this object.
			Accessor.Record.sysinfo_main.Assign(synRec.wrapper);

			extendedConstructor();
		}

		/// <summary>
		///Constructor supplied an RPS data row as a string, a DataObjectNotificationState value
		///that determines whether property changed events are raised when properties change
		/// </summary>
		/// <param name="synRec">data row</param>
		/// <param name="notifyUI">notification state</param>
		public Sysinfo_Data([In] string synRec, [In] DataObjectNotificationState notifyUI)
			: base()
		{
			if (Buffer == IntPtr.Zero)
			{
				allocateBuffer();
				Accessor = new RecordAccessor(ref SysUtil2.MakeRef<SysinfoBuffer>(Buffer));
				CreateConverters(0, 56, 3);
			}

			mDoneSynergyRecordValue = true;

			// Decides whether property changes on this instance raise notification events.
			ObjectRaisesPropertyChanged = notifyUI;

			mIsNew = false;

			//Fill the fieldInformation array and field dictionary
			configureFieldInfo();

			//Set the string array fields
			setFieldNames();

			Accessor.Record.sysinfo_main.FullRecord.Store(synRec);

			extendedConstructor();
		}

		public Sysinfo_Data([In, SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRSysinfo")]Gen_Couple<SysinfoStructure, SysInfo> synRec, [In] DataObjectNotificationState notifyUI)
			: base()
		{
			if (Buffer == IntPtr.Zero)
			{
				allocateBuffer();
				Accessor = new RecordAccessor(ref SysUtil2.MakeRef<SysinfoBuffer>(Buffer));
				CreateConverters(0, 56, 3);
			}

			mDoneSynergyRecordValue = true;

			ObjectRaisesPropertyChanged = notifyUI;

			mIsNew = false;

			//Fill the fieldInformation array and field dictionary
			configureFieldInfo();

			//Set the string array fields
			setFieldNames();

			Accessor.Record.sysinfo_main.Assign(synRec.wrapper);

			extendedConstructor();
		}


		/// <summary>
		///Set up the field information array and dictionary for this RPS table
		/// </summary>
		private void configureFieldInfo()
		{
			// Assigns the shared static lists by reference. Changing mfieldArray or
			// mfieldDictionary through one instance changes them for all instances.
			mfieldArray = mStaticFieldList;
			mfieldDictionary = mStaticFieldDictionary;
		}

		/// <summary>
		///Set the working string arrays for this class instance
		/// </summary>
		private void setFieldNames()
		{
			mFieldNames = mStaticFieldNameList;
			mFieldHeadings = mStaticFieldHeadingList;
		}

		#region Table field properties

		[SynLoad(tp = 1)]
		public AlphaDesc Api_verion
		{
			// Returns a trimmed copy, so trailing blanks are dropped and edits to the result do
			// not touch the buffer.
			[SynLoad(tp = 1)]
			get { return (AlphaDesc)SysRoutines.f_atrim(Accessor.Record.sysinfo_main.str_api_verion).ValueCopy(); }
			[param: In, SynLoad(tp = 1)]
			set
			{
				// Only a changed value is stored, validated as field 1 and announced. Assigning
				// the same text raises no event.
				if (AlphaDesc.op_NES(Accessor.Record.sysinfo_main.str_api_verion, value))
				{
					Accessor.Record.sysinfo_main.str_api_verion.Store(value);
					ValidateEnteredData(1);
					RaisePropertyChanged("Api_verion");
				}
			}
		}

		[SynLoad(tp = 1)]
		public AlphaDesc Framework_verison
		{
			[SynLoad(tp = 1)]
			get { return (AlphaDesc)SysRoutines.f_atrim(Accessor.Record.sysinfo_main.str_framework_verison).ValueCopy(); }
			[param: In, SynLoad(tp = 1)]
			set
			{
				if (AlphaDesc.op_NES(Accessor.Record.sysinfo_main.str_framework_verison, value))
				{
					Accessor.Record.sysinfo_main.str_framework_verison.Store(value);
					ValidateEnteredData(2);
					RaisePropertyChanged("Framework_verison");
				}
			}
		}

		[SynLoad(tp = 1)]
		public AlphaDesc Synergy_version
		{
			[SynLoad(tp = 1)]
			get { return (AlphaDesc)SysRoutines.f_atrim(Accessor.Record.sysinfo_main.str_synergy_version).ValueCopy(); }
			[param: In, SynLoad(tp = 1)]
			set
			{
				if (AlphaDesc.op_NES(Accessor.Record.sysinfo_main.str_synergy_version, value))
				{
					Accessor.Record.sysinfo_main.str_synergy_version.Store(value);
					ValidateEnteredData(3);
					RaisePropertyChanged("Synergy_version");
				}
			}
		}

		public bool Catalogue_exposed
		{
			// The flags have no descriptor in SysInfo, so they are read and written straight
			// through the buffer struct at offsets 40 and 44.
			get { return SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_catalogue_exposed; }
			[param: In]
			set
			{
				if (SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_catalogue_exposed != value)
				{
					SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_catalogue_exposed = value;
					ValidateEnteredData(4);
					RaisePropertyChanged("Catalogue_exposed");
				}
			}
		}

		public bool Authentication_enabled
		{
			get { return SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_authentication_enabled; }
			[param: In]
			set
			{
				if (SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_authentication_enabled != value)
				{
					SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_authentication_enabled = value;
					ValidateEnteredData(5);
					RaisePropertyChanged("Authentication_enabled");
				}
			}
		}

		[SynLoad(tp = 22)]
		public IntegerDesc Current_domain_count
		{
			[SynLoad(tp = 22)]
			get { return (IntegerDesc)Accessor.Record.sysinfo_main.str_current_domain_count.ValueCopy(); }
			[param: In, SynLoad(tp = 22)]
			set
			{
				if (Accessor.Record.sysinfo_main.str_current_domain_count != value)
				{
					Accessor.Record.sysinfo_main.str_current_domain_count.Store(value);
					ValidateEnteredData(6);
					RaisePropertyChanged("Current_domain_count");
				}
			}
		}

		#endregion //Table field properties
		#region Data row methods
		/// <summary>
		///Get or set the complete RPS data row for this object instance.
		///When set, initial conversions happen for each property.
		/// </summary>
		public override string SynergyRecord
		{
			get
			{
				return Accessor.Record.sysinfo_main.FullRecord.ToString();
			}
			[param: In]
			set
			{
				// Only the first assignment after the no-data constructor is kept as the original.
				// Later assignments leave OriginalSynergyRecord untouched.
				if (!mDoneSynergyRecordValue)
				{
					//Set the backup of the datarow to its original state
					OriginalSynergyRecord = value;
				}
				mDoneSynergyRecordValue = true;

				setUsed();

				// The row is stored before any field is marked valid, so validation below sees the
				// new values.
				Accessor.Record.sysinfo_main.FullRecord.Store(value);

				// Set the fields to valid
				SetFieldValid("Api_verion");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(1);
				}
				SetFieldValid("Framework_verison");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(2);
				}
				SetFieldValid("Synergy_version");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(3);
				}
				SetFieldValid("Catalogue_exposed");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(4);
				}
				SetFieldValid("Authentication_enabled");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(5);
				}
				SetFieldValid("Current_domain_count");

				if (mValidateSynergyData)
				{
					//Validate the entered alpha value, triggers Property changed events
					ValidateEnteredData(6);
				}
				// A null name announces that every property changed.
				RaisePropertyChanged(null);

				RaiseSynergyRecordChanged();
			}
		}
		#endregion //Data row methods

		#region Table methods
		/// <summary>
		///Initialise the RPS data row and properties.
		/// </summary>
		public override void InitData()
		{
			// Call the initialization routine
			Accessor.Record.sysinfo_main.InitRegion(0, 52, 3);
			// Raised right after the reset, so bindings reload the default values before
			// base.InitData runs.
			RaisePropertyChanged(null);
			base.InitData();
		}

		/// <summary>
		///Initial validation of table fields.
		/// </summary>
		public override void InitialValidateData()
		{
			// Validates and announces the fields in the fixed order 1 to 6.
			ValidateEnteredData(1);
			RaisePropertyChanged("Api_verion");
			ValidateEnteredData(2);
			RaisePropertyChanged("Framework_verison");
			ValidateEnteredData(3);
			RaisePropertyChanged("Synergy_version");
			ValidateEnteredData(4);
			RaisePropertyChanged("Catalogue_exposed");
			ValidateEnteredData(5);
			RaisePropertyChanged("Authentication_enabled");
			ValidateEnteredData(6);
			RaisePropertyChanged("Current_domain_count");
		}

		/// <summary>
		///Set the field that has focus.
		/// </summary>
		/// <param name="fieldName">The alias of the field in the XML schema containing the field display order</param>
		public override void SetFieldFocusFlag([In] string fieldName)
		{
			// Matches the upper-case aliases exactly. Any other name, including null, sets field
			// 0, which means no field.
			if (fieldName == "API_VERION")
			{
				this.mCurrentField = 1;
			}
			else if (fieldName == "FRAMEWORK_VERISON")
			{
				this.mCurrentField = 2;
			}
			else if (fieldName == "SYNERGY_VERSION")
			{
				this.mCurrentField = 3;
			}
			else if (fieldName == "CATALOGUE_EXPOSED")
			{
				this.mCurrentField = 4;
			}
			else if (fieldName == "AUTHENTICATION_ENABLED")
			{
				this.mCurrentField = 5;
			}
			else if (fieldName == "CURRENT_DOMAIN_COUNT")
			{
				this.mCurrentField = 6;
			}
			else
			{
				this.mCurrentField = 0;
			}
			RaisePropertyChanged("CurrentFieldInfo");
		}

		/// <summary>
		///Get the current fields help link text
		/// </summary>
		public string CurrentFieldInfo
		{
			get
			{
				switch (this.mCurrentField)
				{
					default:
						return "";
				}
			}
		}

		/// <summary>
		///Enable or disable the Api_verion property
		/// </summary>
		public bool Api_verionIsEnabled
		{
			// The field number must match this property's position in the static field
			// registration.
			get { return this.GetFieldEnabledState(1); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(1, value);
				RaiseNonRPSPropertyChanged("Api_verionIsEnabled");
			}
		}

		/// <summary>
		///Enable or disable the Framework_verison property
		/// </summary>
		public bool Framework_verisonIsEnabled
		{
			get { return this.GetFieldEnabledState(2); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(2, value);
				RaiseNonRPSPropertyChanged("Framework_verisonIsEnabled");
			}
		}

		/// <summary>
		///Enable or disable the Synergy_version property
		/// </summary>
		public bool Synergy_versionIsEnabled
		{
			get { return this.GetFieldEnabledState(3); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(3, value);
				RaiseNonRPSPropertyChanged("Synergy_versionIsEnabled");
			}
		}

		/// <summary>
		///Enable or disable the Catalogue_exposed property
		/// </summary>
		public bool Catalogue_exposedIsEnabled
		{
			get { return this.GetFieldEnabledState(4); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(4, value);
				RaiseNonRPSPropertyChanged("Catalogue_exposedIsEnabled");
			}
		}

		/// <summary>
		///Enable or disable the Authentication_enabled property
		/// </summary>
		public bool Authentication_enabledIsEnabled
		{
			get { return this.GetFieldEnabledState(5); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(5, value);
				RaiseNonRPSPropertyChanged("Authentication_enabledIsEnabled");
			}
		}

		/// <summary>
		///Enable or disable the Current_domain_count property
		/// </summary>
		public bool Current_domain_countIsEnabled
		{
			get { return this.GetFieldEnabledState(6); }
			[param: In]
			set
			{
				this.SetFieldEnabledState(6, value);
				RaiseNonRPSPropertyChanged("Current_domain_countIsEnabled");
			}
		}
		#endregion //Table methods

		#region Field focus properties
		///<summary>
		///Set or clear field focus for the field with name Api_verion
		///</summary>
		private bool mApi_verionIsFocused;
		public bool Api_verionIsFocused
		{
			get { return mApi_verionIsFocused; }
			[param: In]
			set
			{
				// clearFocus runs first, so setting any focus flag, even to false, clears every
				// other flag.
				clearFocus();
				mApi_verionIsFocused = value;
				RaiseNonRPSPropertyChanged("Api_verionIsFocused");
			}
		}

		///<summary>
		///Set or clear field focus for the field with name Framework_verison
		///</summary>
		private bool mFramework_verisonIsFocused;
		public bool Framework_verisonIsFocused
		{
			get { return mFramework_verisonIsFocused; }
			[param: In]
			set
			{
				clearFocus();
				mFramework_verisonIsFocused = value;
				RaiseNonRPSPropertyChanged("Framework_verisonIsFocused");
			}
		}

		///<summary>
		///Set or clear field focus for the field with name Synergy_version
		///</summary>
		private bool mSynergy_versionIsFocused;
		public bool Synergy_versionIsFocused
		{
			get { return mSynergy_versionIsFocused; }
			[param: In]
			set
			{
				clearFocus();
				mSynergy_versionIsFocused = value;
				RaiseNonRPSPropertyChanged("Synergy_versionIsFocused");
			}
		}

		///<summary>
		///Set or clear field focus for the field with name Catalogue_exposed
		///</summary>
		private bool mCatalogue_exposedIsFocused;
		public bool Catalogue_exposedIsFocused
		{
			get { return mCatalogue_exposedIsFocused; }
			[param: In]
			set
			{
				clearFocus();
				mCatalogue_exposedIsFocused = value;
				RaiseNonRPSPropertyChanged("Catalogue_exposedIsFocused");
			}
		}

		///<summary>
		///Set or clear field focus for the field with name Authentication_enabled
		///</summary>
		private bool mAuthentication_enabledIsFocused;
		public bool Authentication_enabledIsFocused
		{
			get { return mAuthentication_enabledIsFocused; }
			[param: In]
			set
			{
				clearFocus();
				mAuthentication_enabledIsFocused = value;
				RaiseNonRPSPropertyChanged("Authentication_enabledIsFocused");
			}
		}

		///<summary>
		///Set or clear field focus for the field with name Current_domain_count
		///</summary>
		private bool mCurrent_domain_countIsFocused;
		public bool Current_domain_countIsFocused
		{
			get { return mCurrent_domain_countIsFocused; }
			[param: In]
			set
			{
				clearFocus();
				mCurrent_domain_countIsFocused = value;
				RaiseNonRPSPropertyChanged("Current_domain_countIsFocused");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Api_verion property
		/// </summary>
		public bool Api_verionIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(1); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(1, value);
				RaiseNonRPSPropertyChanged("Api_verionIsReadOnly");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Framework_verison property
		/// </summary>
		public bool Framework_verisonIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(2); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(2, value);
				RaiseNonRPSPropertyChanged("Framework_verisonIsReadOnly");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Synergy_version property
		/// </summary>
		public bool Synergy_versionIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(3); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(3, value);
				RaiseNonRPSPropertyChanged("Synergy_versionIsReadOnly");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Catalogue_exposed property
		/// </summary>
		public bool Catalogue_exposedIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(4); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(4, value);
				RaiseNonRPSPropertyChanged("Catalogue_exposedIsReadOnly");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Authentication_enabled property
		/// </summary>
		public bool Authentication_enabledIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(5); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(5, value);
				RaiseNonRPSPropertyChanged("Authentication_enabledIsReadOnly");
			}
		}

		/// <summary>
		///Set or clear the read-only state of the Current_domain_count property
		/// </summary>
		public bool Current_domain_countIsReadOnly
		{
			get { return this.GetFieldReadOnlyState(6); }
			[param: In]
			set
			{
				this.SetFieldReadOnlyState(6, value);
				RaiseNonRPSPropertyChanged("Current_domain_countIsReadOnly");
			}
		}

		///<summary>
		///Clear the focus from any fields that claim to have be set to "focused"
		///</summary>
		bool doingClearFocus = false;

		private void clearFocus()
		{
			// The guard stops recursion. Each setter below calls clearFocus again, and that inner
			// call returns at once while the flag is set.
			if (!doingClearFocus)
			{
				doingClearFocus = true;

				if (Api_verionIsFocused)
				{
					Api_verionIsFocused = false;
				}
				if (Framework_verisonIsFocused)
				{
					Framework_verisonIsFocused = false;
				}
				if (Synergy_versionIsFocused)
				{
					Synergy_versionIsFocused = false;
				}
				if (Catalogue_exposedIsFocused)
				{
					Catalogue_exposedIsFocused = false;
				}
				if (Authentication_enabledIsFocused)
				{
					Authentication_enabledIsFocused = false;
				}
				if (Current_domain_countIsFocused)
				{
					Current_domain_countIsFocused = false;
				}
				doingClearFocus = false;
			}
		}

		///<summary>
		///Logically act as if validate has failed on a field, saving error information
		///and raising the appropriate events to set properties/focus etc.
		/// <param name="fldName">The alias of the field in the XML schema, as defined in the derived class of DataObjectBase</param>
		/// <param name="errorText">The error text</param>
		///</summary>

		public void FieldErrorDetails([In] string fldName, [In] string errorText)
		{
			// The error is stored first, so listeners handling the change event can already read
			// it.
			setErrorDetails(fldName, errorText);
			RaisePropertyChanged(fldName);
		}

		///<summary>
		///Clear field error information and raise events for UI updates
		///
		/// <param name="fldName">The alias of the field in the XML schema, as defined in the derived class of DataObjectBase</param>
		///</summary>
		public void FieldValidDetails([In] string fldName)
		{
			// Set the field to valid
			SetFieldValid(fldName);
			RaisePropertyChanged(fldName);
		}
		#endregion //Field focus Properties

		/// <summary>
		/// Comapre two Sysinfo_Data objects
		/// </summary>
		/// <param name="obj1">Sysinfo_Data object to compare </param>
		/// <param name="obj2">Sysinfo_Data object to compare </param>
		/// <param name="colName">Alias of field to compare</param>
		/// <param name="sortDir">Sort direction</param>
		/// <returns>0 if field values are the same, otherwise -1 or 1 depending on the sort direction</returns>
		public override int CompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
		{
			var result = default(int);


			// colName is the property name, not the upper-case alias; unknown names go to
			// CustomCompareObjects. Example: ascending, obj1 "2" against obj2 "1" returns -1, and
			// descending returns 1.
			if (colName == "Api_verion")
			{
				if (((Sysinfo_Data)obj1).Api_verion == ((Sysinfo_Data)obj2).Api_verion)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Api_verion > ((Sysinfo_Data)obj2).Api_verion)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
						result = -1;
					else
						result = 1;
				}
			}

			else if (colName == "Framework_verison")
			{
				if (((Sysinfo_Data)obj1).Framework_verison == ((Sysinfo_Data)obj2).Framework_verison)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Framework_verison > ((Sysinfo_Data)obj2).Framework_verison)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
						result = -1;
					else
						result = 1;
				}
			}

			else if (colName == "Synergy_version")
			{
				if (((Sysinfo_Data)obj1).Synergy_version == ((Sysinfo_Data)obj2).Synergy_version)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Synergy_version > ((Sysinfo_Data)obj2).Synergy_version)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
						result = -1;
					else
						result = 1;
				}
			}

			else if (colName == "Catalogue_exposed")
			{
				if (((Sysinfo_Data)obj1).Catalogue_exposed == ((Sysinfo_Data)obj2).Catalogue_exposed)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Catalogue_exposed == true)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
					result = -1;
				else
					result = 1;

			}

			else if (colName == "Authentication_enabled")
			{
				if (((Sysinfo_Data)obj1).Authentication_enabled == ((Sysinfo_Data)obj2).Authentication_enabled)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Authentication_enabled == true)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
					result = -1;
				else
					result = 1;

			}

			else if (colName == "Current_domain_count")
			{
				if (((Sysinfo_Data)obj1).Current_domain_count == ((Sysinfo_Data)obj2).Current_domain_count)
				{
					result = 0;
				}
				else if (((Sysinfo_Data)obj1).Current_domain_count > ((Sysinfo_Data)obj2).Current_domain_count)
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_ASCEND)
						result = -1;
					else
						result = 1;
				}
				else
				{
					if (sortDir == SynergySortOrder.SDE_SORTORD_DESCEND)
						result = -1;
					else
						result = 1;
				}
			}

			else
				result = CustomCompareObjects(obj1, obj2, colName, sortDir);

			return result;
		}

		#region Serialization

		[JsonProperty]
		public byte[] SerializableSynergyRecord
		{
			// Converts each field to a .NET value and writes six length-prefixed strings. This
			// relies on the converters that every constructor creates.
			get
			{
				clsstrSysinfo str = new clsstrSysinfo();

				str.csApi_verion = (string)mAlphaConveter.Convert((AlphaDesc)Accessor.Record.sysinfo_main.str_api_verion.ValueCopy(), null, null, null);

				str.csFramework_verison = (string)mAlphaConveter.Convert((AlphaDesc)Accessor.Record.sysinfo_main.str_framework_verison.ValueCopy(), null, null, null);

				str.csSynergy_version = (string)mAlphaConveter.Convert((AlphaDesc)Accessor.Record.sysinfo_main.str_synergy_version.ValueCopy(), null, null, null);

				str.csCatalogue_exposed = SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_catalogue_exposed;

				str.csAuthentication_enabled = SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_authentication_enabled;

				str.csCurrent_domain_count = (int)mIntegerConveter.Convert((IntegerDesc)Accessor.Record.sysinfo_main.str_current_domain_count.ValueCopy(), null, null, null);

				return structureToByteArray(str);
			}
			[param: In]
			set
			{
				// byteArrayToStructure parses all six values first, so bad flag or count text
				// throws before any field is stored.
				clsstrSysinfo str = byteArrayToStructure(value);

				Accessor.Record.sysinfo_main.str_api_verion.Store((AlphaDesc)mAlphaConveter.ConvertBack(str.csApi_verion, null, null, null));

				Accessor.Record.sysinfo_main.str_framework_verison.Store((AlphaDesc)mAlphaConveter.ConvertBack(str.csFramework_verison, null, null, null));

				Accessor.Record.sysinfo_main.str_synergy_version.Store((AlphaDesc)mAlphaConveter.ConvertBack(str.csSynergy_version, null, null, null));

				SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_catalogue_exposed = str.csCatalogue_exposed;

				SysUtil2.MakeRef<SysinfoBuffer>(Buffer).Record.sysinfo_main.str_authentication_enabled = str.csAuthentication_enabled;

				Accessor.Record.sysinfo_main.str_current_domain_count.Store((IntegerDesc)mIntegerConveter.ConvertBack(str.csCurrent_domain_count, null, null, null));

			}
		}

		private static byte[] structureToByteArray([In] clsstrSysinfo tmpSTRUCT)
		{
			byte[] rawChannelData;
			using (MemoryStream structureStream = new MemoryStream())
			using (BinaryWriter writer = new BinaryWriter(structureStream))
			{
				// The write order is the wire format, and byteArrayToStructure must read in
				// exactly this order.
				writer.Write(tmpSTRUCT.csApi_verion);
				writer.Write(tmpSTRUCT.csFramework_verison);
				writer.Write(tmpSTRUCT.csSynergy_version);
				// Flags and count are written as text: true becomes "True" and 42 becomes "42".
				writer.Write(tmpSTRUCT.csCatalogue_exposed.ToString());
				writer.Write(tmpSTRUCT.csAuthentication_enabled.ToString());
				writer.Write(tmpSTRUCT.csCurrent_domain_count.ToString());
				rawChannelData = structureStream.ToArray();
			}

			return rawChannelData;
		}

		private static clsstrSysinfo byteArrayToStructure([In] byte[] bytearray)
		{
			clsstrSysinfo str;
			using (MemoryStream bStructureStream = new MemoryStream(bytearray))
			using (BinaryReader reader = new BinaryReader(bStructureStream))
			{
				str.csApi_verion = reader.ReadString();
				str.csFramework_verison = reader.ReadString();
				str.csSynergy_version = reader.ReadString();
				// Convert.ToBoolean accepts "True" or "False" in any case and throws
				// FormatException on other text. Convert.ToInt32 throws on non-numeric or
				// out-of-range text.
				str.csCatalogue_exposed = Convert.ToBoolean(reader.ReadString());
				str.csAuthentication_enabled = Convert.ToBoolean(reader.ReadString());
				str.csCurrent_domain_count = Convert.ToInt32(reader.ReadString());
			}

			return str;
		}
		#endregion

		/// <summary>
		/// Reports 52, the record size, not the 56-byte buffer.
		/// </summary>
		public override int StructureSize { get { return Sysinfo_Data.RPSStructureSize; } }

		/// <summary>
		///Allocate and clear the unmanaged buffer holding the RPS record
		/// </summary>
		private void allocateBuffer()
		{
			// 56 bytes covers SysinfoBuffer, 4 more than the 52-byte record. Assigning default
			// zeroes all of them before the accessor wraps the memory.
			Buffer = SysRoutines.malloc2(56);
			SysUtil2.MakeRef<SysinfoBuffer>(Buffer) = default(SysinfoBuffer);
		}

		~Sysinfo_Data()
		{
			// The buffer is released here when the object is finalized. The size must match the 56
			// passed to malloc2.
			SysRoutines.free2(Buffer, 56);
		}

		/// <summary>
		/// Interop Layout for Sysinfo_Data
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = 48)]
		private struct clsstrSysinfo
		{
			/// <summary>
			/// A managed-only transfer shape. The byte format comes from structureToByteArray, not
			/// from the Size attribute.
			/// </summary>
			public string csApi_verion;
			public string csFramework_verison;
			public string csSynergy_version;
			public bool csCatalogue_exposed;
			public bool csAuthentication_enabled;
			public int csCurrent_domain_count;
		}

		[SynRecord(md = -2147483648, sz = 52, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Sysinfo_Data.#1")]
		public sealed class SysinfoRecord
		{
			/// <summary>
			/// Views the buffer's record at offset 0, so sysinfo_main and the direct SysinfoBuffer
			/// access touch the same bytes.
			/// </summary>
			[SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRSysinfo", ac = 1)]
			public SysInfo sysinfo_main;

			/// <summary>
			/// The SysInfo ref constructor calls InitRegion(0, 52, 3), so building this record
			/// resets whatever the buffer held.
			/// </summary>
			public SysinfoRecord(ref SysinfoRecordLayout ptr)
			{
				sysinfo_main = new SysInfo(ref ptr.sysinfo_main);
			}
		}

		public sealed class RecordAccessor
		{
			public SysinfoRecord Record;

			/// <summary>
			/// Wraps the buffer in place, so the buffer's memory must stay valid for as long as the
			/// accessor is used.
			/// </summary>
			public RecordAccessor(ref SysinfoBuffer buffer)
			{
				Record = new SysinfoRecord(ref buffer.Record);
			}
		}

		[StructLayout(LayoutKind.Explicit, Size = 52)]
		[SynRecord(md = -2147483648, sz = 52, of = 0, df = 262288, nm = "Symphony.Harmony.Model.Sysinfo_Data.#1")]
		public struct SysinfoRecordLayout
		{
			[FieldOffset(0)]
			public SysinfoStructure sysinfo_main;
		}

		/// <summary>
		/// 56 bytes: the 52-byte record at offset 0 plus 4 bytes that are not mapped.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 56)]
		public struct SysinfoBuffer
		{
			[FieldOffset(0)]
			public SysinfoRecordLayout Record;
		}
	}
}
