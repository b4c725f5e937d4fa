#pragma warning disable 1591

namespace Symphony.Conductor.Model
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections.Generic;
	using System.ComponentModel;
	using Synergex.SynergyDE;
	using Synergex.SynergyDE.Select;
	using Symphony.Core;
	using Symphony.Conductor.Static;
	using Symphony.Conductor.Framework;
	using Newtonsoft.Json;
	using System.Windows.Data;


	/// <summary>
	/// Base class for all Data objects, these represent Synergy Records and are used to exchange data between a DataBridge
	/// and a UI or report
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class DataObjectBase : INotifyPropertyChanged, IDataErrorInfo
	{
		#pragma warning disable 0649
		#region IVars

		protected bool mValidateSynergyData;
		/// <summary>
		/// Field index n lives at mfieldArray[n - 1]. The list is created by the first setFieldInfo
		/// call and stays null for an object with no fields.
		/// </summary>
		protected List<BaseFieldInformation> mfieldArray;

		List<DataObjectErrorInfo> mAllErrors;
		DataObjectNotificationState mObjectRaisesPropertyChanged;
		/// <summary>
		/// One message object is reused for every validation. Error reads its FailReason, so Error
		/// shows the last failure stored in it.
		/// </summary>
		DataChangedMessage mValidateResult;

		bool mIsDataValid;
		protected bool mIsNew;
		protected bool mIsDataModified;

		string mHostRefernce;

		/// <summary>
		/// setErrorDetails sets this flag and ValidateEnteredData clears it before the handlers
		/// run. If a handler recorded an error itself, ValidateEnteredData skips its own error
		/// bookkeeping.
		/// </summary>
		bool mBeenInsetErrorDetails;

		protected int mCurrentField;

		#endregion

		#region Events

		public abstract void SetFieldFocusFlag([In] string fieldName);

		public abstract string SynergyRecord 
		{ 
			get;
			set;
		}

		public abstract void InitialValidateData();

		#endregion


		/// <summary>
		/// One instance is reused for every notification. PropertyName reads the mutable field
		/// instead of the value given to the base constructor.
		/// </summary>
		private class SymphonyPropertyChangedEventArgs : PropertyChangedEventArgs
		{
			// Override the base class implementation of PropertyName   
			public string mPropertyName;
			/// <summary>
			/// null goes to the base class; the override below supplies the name.
			/// </summary>
			public SymphonyPropertyChangedEventArgs()
				: base(null)
			{
			}

			#pragma warning disable 1591
			public override string PropertyName
			{
				get       
				{          
					return mPropertyName;
				}
			}
		}

		/// <summary>
		/// This is created on the first notification and then shared. A handler that keeps the args
		/// sees the name of the latest notification, not the one it was raised for.
		/// </summary>
		SymphonyPropertyChangedEventArgs mPropertyArgs;


		/// <summary>
		/// Called to start the data interface
		/// </summary>
		public DataObjectBase()
		{
			// Each instance allocates its own global record block, and the finalizer releases it.
			if (mGlobalRecord == IntPtr.Zero)
			{
				allocateGlobalRecord();
			}
			DebugView.Write("Creating an instance of a Data Object, in the base constructor");
			mIsDataValid = false;
			mIsDataModified = false;
			mIsNew = true;
			mObjectRaisesPropertyChanged = DataObjectNotificationState.RaiseEvents;
			mValidateSynergyData = false;
			mAllErrors = new List<DataObjectErrorInfo>();
			mValidateResult = new DataChangedMessage();

			mFieldNames = new List<string>();
			mFieldHeadings = new List<string>();
		}


        /// <summary>
        /// Available for derived classes that need to do extended constructor processing
        /// </summary>
        protected virtual void extendedConstructor()
        {
        }


		/// <summary>
		/// To set up initial values after the Synergy record has been loaded, in to the constructor after everything is
		/// set up.
		/// </summary>
		protected virtual void doSynergyRecordProcessing()
		{
			
		}

		/// <summary>
		/// Provided for managed classes that do not have an equivalent call to the main structure based version of
		/// SetFieldInfo.
		/// </summary>
		/// <param name="fldName">Name of the element</param>
		/// <param name="propName">Name to expose for WPF</param>
		/// <param name="changeMethodName">Name of the change method for this element</param>
		/// <param name="arriveMethodName">Name of the method to execute on arrival</param>
		/// <param name="leaveMethodName">Name of the method to execute on exit</param>
		/// <param name="path">structure path leading to this item</param>
		/// <param name="fldStart"># where this item starts</param>
		/// <param name="fldLength">How many characters are in this field</param>
		/// <param name="dim1">Size of first dimension</param>
		/// <param name="dim2">Size of second dimension</param>
		/// <param name="dim3">Size of third dimension</param>
		/// <param name="dim4">Size of fourth dimension</param>
		/// <param name="baseName">Name of the underlying type that holds this data</param>
		/// <param name="requiredField">If the field needs validation of not being empty</param>
		/// <param name="min">For numerics, store the min value</param>
		/// <param name="max">For numeric, store the max value</param>
		/// <returns>Returns the index in the Array for the field being added</returns>
		protected int setFieldInfo([In] string fldName, [In] string propName, [In] string changeMethodName, [In] string arriveMethodName, [In] string leaveMethodName,
		                             [In] string path, [In] int fldStart, [In] int fldLength, [In] int dim1, [In] int dim2, [In] int dim3, [In] int dim4, [In] string baseName, 
		                             [In] bool requiredField, [In] decimal min, [In] decimal max)
		{
			// The list and its name index are created together on the first call, so both exist
			// from then on.
			if (mfieldArray == null)
			{
				mfieldArray = new List<BaseFieldInformation>();
				mfieldDictionary = new Dictionary<string, int>();
			}
			return staticSetFieldInfo(mfieldArray, mfieldDictionary, fldName, propName, changeMethodName, 
			                          arriveMethodName, leaveMethodName, path, fldStart, fldLength, dim1, dim2, dim3, dim4, baseName, requiredField, min, max);
		}

		/// <summary>
		/// Static function that allows an array of data field information to be added to
		/// </summary>
		/// <param name="fieldArray">Array to add data information to</param>
		/// <param name="fieldDictionary">Dictioanory to add field information to</param>
		/// <param name="fldName">Name of the element</param>
		/// <param name="propName">Name to expose for WPF</param>
		/// <param name="changeMethodName">Name of the change method for this element</param>
		/// <param name="arriveMethodName">Name of the method to execute on arrival</param>
		/// <param name="leaveMethodName">Name of the method to execute on exit</param>
		/// <param name="path">structure path leading to this item</param>
		/// <param name="fldStart"># where this item starts</param>
		/// <param name="fldLength">How many characters are in this field</param>
		/// <param name="dim1">Size of first dimension</param>
		/// <param name="dim2">Size of second dimension</param>
		/// <param name="dim3">Size of third dimension</param>
		/// <param name="dim4">Size of fourth dimension</param>
		/// <param name="baseName">Name of the underlying type that holds this data</param>
		/// <param name="requiredField">If the field needs validation of not being empty</param>
		/// <param name="min">For numerics, store the min value</param>
		/// <param name="max">For numeric, store the max value</param>
		/// <returns>Returns the index in the Array for the field being added</returns>
		protected static int staticSetFieldInfo([In] List<BaseFieldInformation>fieldArray, 
												[In] Dictionary<string, int> fieldDictionary,
												[In] string fldName, [In] string propName, 
		                                        [In] string changeMethodName, [In] string arriveMethodName, [In] string leaveMethodName,
		                                        [In] string path, [In] int fldStart, [In] int fldLength, [In] int dim1, [In] int dim2, [In] int dim3, [In] int dim4, [In] string baseName, 
		                                        [In] bool requiredField, [In] decimal min, [In] decimal max)
		{
			// The return value is the one-based index of the new field, i.e. the list count after
			// adding. For example, the third field returns 3 and is stored at fieldArray[2].
			DebugView.Write("Executing SetFieldInfo");
			DebugView.Write("SetFieldInfo Max = " + fieldArray.Count);
			BaseFieldInformation fieldInfo = new BaseFieldInformation();
			DebugView.Write("SetFieldInfo Created new instance of BaseFieldInformation");
			// Name is stored in upper case because the status, change-method and error lookups
			// compare against upper-cased input. The dictionary below keeps the name as passed.
			fieldInfo.Name = fldName.ToUpper();
			DebugView.Write("SetFieldInfo Name = " + fldName);
			fieldInfo.PropertyName = propName;
			fieldInfo.ChangeMethodName = changeMethodName;
			fieldInfo.ArriveMethodName = arriveMethodName;
			fieldInfo.LeaveMethodName = leaveMethodName;
			fieldInfo.FullPath = path;
			fieldInfo.StartPosition = fldStart;
			fieldInfo.Length = fldLength;
			fieldInfo.DimensionOne = dim1;
			fieldInfo.DimensionTwo = dim2;
			fieldInfo.DimensionThree = dim3;
			fieldInfo.Dimensionfour = dim4;
			// A type name not listed here leaves BaseType and ExposedType at their default values.
			switch (baseName)
			{
				case "ALPHA":
				{
					fieldInfo.BaseType = BaseFieldType.Alpha;
					fieldInfo.ExposedType = ExposedFieldType.Alpha;
					break;
				}
				case "BINARY":
				{
					fieldInfo.BaseType = BaseFieldType.Alpha;
					fieldInfo.ExposedType = ExposedFieldType.Alpha;
					break;
				}
				// DATE, JULIAN and TIME are all held as decimal and differ only in how they are
				// exposed.
				case "DATE":
				{
					fieldInfo.BaseType = BaseFieldType.Decimal;
					fieldInfo.ExposedType = ExposedFieldType.Date;
					break;
				}
				case "DECIMAL":
				{
					fieldInfo.BaseType = BaseFieldType.Decimal;
					fieldInfo.ExposedType = ExposedFieldType.Decimal;
					break;
				}
				case "IMPLIED":
				{
					fieldInfo.BaseType = BaseFieldType.impliedDecimal;
					fieldInfo.ExposedType = ExposedFieldType.ImpliedDecimal;
					break;
				}
				case "INTEGER":
				{
					fieldInfo.BaseType = BaseFieldType.Integer;
					fieldInfo.ExposedType = ExposedFieldType.Intenger;
					break;
				}
				case "JULIAN":
				{
					fieldInfo.BaseType = BaseFieldType.Decimal;
					fieldInfo.ExposedType = ExposedFieldType.JulianDate;
					break;
				}
				case "TIME":
				{
					fieldInfo.BaseType = BaseFieldType.Decimal;
					fieldInfo.ExposedType = ExposedFieldType.Time;
					break;
				}
				case "USER ALPHA":
				{
					fieldInfo.BaseType = BaseFieldType.Alpha;
					fieldInfo.ExposedType = ExposedFieldType.Alpha;
					break;
				}
				// User types are held as alpha text even when they are exposed as a date or a
				// number.
				case "USER DATE":
				{
					fieldInfo.BaseType = BaseFieldType.Alpha;
					fieldInfo.ExposedType = ExposedFieldType.Date;
					break;
				}
				case "USER NUMERIC":
				{
					fieldInfo.BaseType = BaseFieldType.Alpha;
					fieldInfo.ExposedType = ExposedFieldType.Decimal;
					break;
				}
			}
			fieldInfo.IsRequired = requiredField;
			// The decimal-to-long cast truncates toward zero, e.g. 9.99 becomes 9 and -9.99
			// becomes -9. A value outside the long range throws OverflowException.
			fieldInfo.MinValue = (long)min;
			fieldInfo.MaxValue = (long)max;
			// New fields update on lost focus, validate, are enabled and editable, and start
			// unfocused. SetFieldNotifyState and the status methods change these later.
			fieldInfo.UpdateDataTrigger = System.Windows.Data.UpdateSourceTrigger.LostFocus;

			fieldInfo.CauseValidation = true;
			fieldInfo.IsEnabledState = true;
			fieldInfo.IsReadOnlyState = false;
			fieldInfo.IsFocusedField = false;
			DebugView.Write("SetFieldInfo Adding new field to the array");
			fieldArray.Add(fieldInfo);
			// Dictionary.Add throws ArgumentException for a duplicate name, and by then the field
			// is already in the list.
			fieldDictionary.Add(fldName, fieldArray.Count);
			return fieldArray.Count;
		}

		/// <summary>
		/// Returns the Enabled state of a reqested field.  From the Data Bridge
		/// </summary>
		/// <param name="fieldIndex">Field index to act on</param>
		/// <returns>The enabled state of the field</returns>
		public bool GetFieldEnabledState([In] int fieldIndex)
		{
			// fieldIndex is one-based here and in the other Get/Set state methods. Passing 0 or a
			// value above the field count throws ArgumentOutOfRangeException.
			DebugView.Write("GetFieldEnabledState, field index = " + fieldIndex + " going to return : " + mfieldArray[fieldIndex - 1].IsEnabledState);
			return mfieldArray[fieldIndex - 1].IsEnabledState;
		}


		/// <summary>
		/// Sets the enbaled state of a field from the Data Bridge
		/// </summary>
		/// <param name="fieldIndex">Field index to act on</param>
		/// <param name="fieldEnabled">Enabled state(Yes/No)</param>
		public void SetFieldEnabledState([In] int fieldIndex, [In] bool fieldEnabled)
		{
			DebugView.Write("SetFieldEnabledState, field index = " + fieldIndex + " setting to : " + fieldEnabled);
			BaseFieldInformation fieldInfo = mfieldArray[fieldIndex - 1];
			fieldInfo.IsEnabledState = fieldEnabled;
		}


		/// <summary>
		/// Gets the ReadOnly state of a fields
		/// </summary>
		/// <param name="fieldIndex">Feild to get</param>
		/// <returns>The ReadOnly state of the field</returns>
		public bool GetFieldReadOnlyState([In] int fieldIndex)
		{
			DebugView.Write("GetFieldReadOnlyState, field index = " + fieldIndex + " going to return : " + mfieldArray[fieldIndex - 1].IsReadOnlyState);
			return mfieldArray[fieldIndex - 1].IsReadOnlyState;
		}


		/// <summary>
		/// Sets the ReadOnly state of a fields
		/// </summary>
		/// <param name="fieldIndex">Index of the field to change</param>
		/// <param name="fieldReadOnly">State to set the field to</param>
		public void SetFieldReadOnlyState([In] int fieldIndex, [In] bool fieldReadOnly)
		{
			DebugView.Write("SetFieldReadOnlyState, field index = " + fieldIndex + " setting to : " + fieldReadOnly);
			BaseFieldInformation fieldInfo = mfieldArray[fieldIndex - 1];
			fieldInfo.IsReadOnlyState = fieldReadOnly;
		}


		/// <summary>
		/// Set the notification state of the field, so not all fields raise events on the fly
		/// </summary>
		/// <param name="fieldIndex">Index of the field to change</param>
		/// <param name="fieldNotify">Notify state to set it to</param>
		public void SetFieldNotifyState([In] int fieldIndex, [In] UpdateSourceTrigger fieldNotify)
		{
			DebugView.Write("SetFieldNotifyState, field index = " + fieldIndex + " setting to : " + fieldNotify);
			mfieldArray[fieldIndex - 1].UpdateDataTrigger = fieldNotify;
		}

		/// <summary>
		/// This forces the validate record at this particular instance
		/// </summary>
		public void ForceSynergyRecordValidate()
		{
			mValidateSynergyData = true;
		}

		/// <summary>
		/// Does the object support notify property changed
		/// </summary>
		public DataObjectNotificationState ObjectRaisesPropertyChanged 
		{
			get
			{
				return mObjectRaisesPropertyChanged;
			}
			set
			{
				mObjectRaisesPropertyChanged = value;
			}
		}

		/// <summary>
		/// Is the data valid (are there any errors on fields)
		/// </summary>
		public bool IsDataValid
		{
			get
			{
				return mIsDataValid;
			}
		}

		/// <summary>
		/// Is the data modified
		/// </summary>
		public bool IsDataModified
		{
			get
			{
				return mIsDataModified;
			}
		}

		/// <summary>
		/// Is the data new
		/// </summary>
		public bool IsNew
		{
			get
			{
				return mIsNew;
			}
		}

		/// <summary>
		/// Unique identifer of the process that is hosting this data object
		/// </summary>
		public string HostReference 
		{ 
			get 
			{ 
				return mHostRefernce;
			}
			set
			{
				mHostRefernce = value;
			}
		}

		/// <summary>
		/// Event that notifys when the state of mIsDataValid changes
		/// </summary>
		public event IsDataValidChangedEventHandler IsDataValidChanged;

		/// <summary>
		/// Event that notifys when the state of mIsDataModified changes
		/// </summary>
		public event IsDataModifiedChangedEventHandler IsDataModifiedChanged;

		/// <summary>
		/// Event that notifys when the state of mIsNew changes
		/// </summary>
		public event IsNewChangedEventHandler IsNewChanged;

		/// <summary>
		/// Called when the SynergyRecord property is changed.  Can be used to raise events when
		/// the data changes
		/// </summary>
		public event SynergyRecordChangedEventHandler SynergyRecordChanged;

		// *****************************************************
		// **** Validation Section :                        ****
		// **** * Methods used to handle validation of data ****
		// *****************************************************
		#region IVal

		/// <summary>
		/// When data is enetered in the UI, is should be validated.  This
		/// method is called, when the focus moves off of the an edit box.
		/// </summary>
		/// <param name="fieldIndex">Field identifer to validate</param>
		protected void ValidateEnteredData([In] int fieldIndex)
		{
			DataObjectBase thisClass = this;

			DebugView.Write("Executing ValidateEnteredData using field index " + fieldIndex);
			// Every exception in here is written to the debug log and not rethrown, whether it
			// comes from a bad index or a failing handler.
			try
			{
				BaseFieldInformation fieldInfo = mfieldArray[fieldIndex - 1];
				DebugView.Write("Executing ValidateEnteredData for field " + fieldInfo.Name);
				DebugView.Write("Checking validaiton enabled : " + fieldInfo.CauseValidation);
				if (fieldInfo.CauseValidation == true)
				{
					DebugView.Write("Created the ValidationResults information");
					// The message is reset to OK with the current record before ValidateField
					// runs.
					mValidateResult.ReNew(fieldInfo, this.SynergyRecord);
					DataObjectValidation.ValidateField(ref mValidateResult);
					mBeenInsetErrorDetails = false;
					// A field with a change method goes only to ExecuteChangeMethod; any other
					// field goes to ValidateData. ChangeMethodName must not be null, or this check
					// throws into the catch below.
					if (fieldInfo.ChangeMethodName.Length > 0)
					{
						DebugView.Write("Executing ValidateEnteredData change method " + fieldInfo.ChangeMethodName);
						ExecuteChangeMethod?.Invoke(ref mValidateResult);
					}
					else
					{
						DebugView.Write("Executing ValidateEnteredData standard validation method");
						ValidateData?.Invoke(ref mValidateResult);
					}
					// If a handler has already called setErrorDetails, its result stands and the
					// message state is not applied again.
					if (mBeenInsetErrorDetails == false)
					{
						if (mValidateResult.ValidationState == DataValidationState.OK)
						{
							DebugView.Write("Executing ValidateEnteredData return with valid!");
							thisClass.clearErrorDetails(fieldInfo.Name);
						}
						else
						{
							DebugView.Write("Executing ValidateEnteredData return with NOT valid, error is " + mValidateResult.FailReason);
							thisClass.setErrorDetails(fieldInfo.Name, mValidateResult.FailReason);
							mIsDataValid = false;
							thisClass.RaisePropertyChanged("IsDataValid");
						}
					}
				}
				else
				{
					// When validation is switched off for a field, any stale error on it is always
					// removed.
					thisClass.clearErrorDetails(fieldInfo.Name);
				}
			}
			catch(Exception e)
			{
				DebugView.WriteException(e);
			}
		}

		/// <summary>
		/// Work area used when splitting a field name list in to its individual items
		/// </summary>
		private sealed class FieldNameListParser : IDisposable
		{
			/// <summary>
			/// The 912-byte buffer holds 100 four-byte positions at 0, 100 four-byte lengths at
			/// 400, 100 one-byte types at 800, the item count at 900 and the end position at 904.
			/// That is 908 bytes in use.
			/// </summary>
			const int BufferSize = 912;
			const int MaxItems = 100;
			const int ItemCountOffset = 900;
			const int EndPositionOffset = 904;

			IntPtr mBuffer;
			IArrayIntegerDesc mItemPositions;
			IArrayIntegerDesc mItemLengths;
			IArrayIntegerDesc mItemTypes;
			IntegerDesc mItemCount;
			IntegerDesc mEndPosition;

			public FieldNameListParser()
			{
				mBuffer = Marshal.AllocHGlobal(BufferSize);
				// AllocHGlobal does not clear memory, so the buffer is zero-filled before any
				// descriptor reads it.
				Marshal.Copy(new byte[BufferSize], 0, mBuffer, BufferSize);
				mItemPositions = new ArrayDesc((VariantDesc)IntegerDesc.CreateRelative(0, 4), mBuffer, 0, MaxItems);
				mItemTypes = new ArrayDesc((VariantDesc)IntegerDesc.CreateRelative(800, 1), mBuffer, 800, MaxItems);
				// mEndPosition and the EndPosition property use the same four bytes at offset 904.
				mEndPosition = new IntegerDesc(mBuffer, EndPositionOffset, 4);
				mItemLengths = new ArrayDesc((VariantDesc)IntegerDesc.CreateRelative(400, 4), mBuffer, 400, MaxItems);
				mItemCount = new IntegerDesc(mBuffer, ItemCountOffset, 4);
			}

			/// <summary>
			/// Position in the string to continue parsing from, zero when the whole string has been parsed
			/// </summary>
			public int EndPosition
			{
				get
				{
					return Marshal.ReadInt32(mBuffer, EndPositionOffset);
				}
				set
				{
					Marshal.WriteInt32(mBuffer, EndPositionOffset, value);
				}
			}

			/// <summary>
			/// Number of items found by the last parse
			/// </summary>
			public int ItemCount
			{
				get
				{
					return Marshal.ReadInt32(mBuffer, ItemCountOffset);
				}
			}

			/// <summary>
			/// Parse the next part of the string, starting at EndPosition
			/// </summary>
			/// <param name="text">String to parse</param>
			public void Parse(string text)
			{
				// mEndPosition is both the start and the returned end, so each call continues
				// where the last one stopped. Each array holds MaxItems (100) entries, so
				// MaxParseItems must not exceed that.
				SysRoutines.s_s_parse(AlphaDesc.Cnvrt(text), (NumericParam)mEndPosition, (NumericParam)_NS_SymphonyConductor.Literals.MaxParseItems,
				                      element(mItemPositions, 1).ToNumericParam(), element(mItemLengths, 1).ToNumericParam(),
				                      element(mItemTypes, 1).ToNumericParam(), (NumericParam)mItemCount, (NumericParam)mEndPosition,
				                      (NumericParam)VariantDesc.notPassedDecimal);
			}

			/// <summary>
			/// Start position of an item
			/// </summary>
			/// <param name="index">Item number, starting at one</param>
			/// <returns>Start position of the item</returns>
			public int ItemPosition(int index)
			{
				return (int)element(mItemPositions, index);
			}

			/// <summary>
			/// Length of an item
			/// </summary>
			/// <param name="index">Item number, starting at one</param>
			/// <returns>Length of the item</returns>
			public int ItemLength(int index)
			{
				return (int)element(mItemLengths, index);
			}

			static IntegerDesc element(IArrayIntegerDesc array, int index)
			{
				return (IntegerDesc)((IArrayDesc)array).GetElement(index);
			}

			public void Dispose()
			{
				// mBuffer is zeroed after freeing, so a second Dispose frees nothing.
				if (mBuffer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(mBuffer);
					mBuffer = IntPtr.Zero;
				}
			}
		}

		/// <summary>
		/// Called to set the automatic validation state of a field
		/// </summary>
		/// <param name="validateOn">enable/disable validation</param>
		/// <param name="fieldNameString">field name, wild or comma seperated list to act on</param>
		public void SetFieldValidationStatus([In] bool validateOn, [In] string fieldNameString)
		{
			string subStr;
			string storeFieldNameString;
			int numItm;
			int ii;

			DebugView.Write("SetValidationStatus executing, status = " + validateOn + " : " + fieldNameString);
			// The whole list is upper-cased, so a match against PropertyName only succeeds for
			// property names that are upper case themselves.
			storeFieldNameString = fieldNameString.ToUpper();
			//Split the incoming field name list in to its items
			using (FieldNameListParser parser = new FieldNameListParser())
			{
				// Parsing starts at position 1 and repeats until the parser returns an end
				// position of 0, so a long list can take several passes.
				parser.EndPosition = 1;
				while (true)
				{
					DebugView.Write("SetValidationStatus Parse inbound string");
					parser.Parse(storeFieldNameString);
					numItm = parser.ItemCount;
					DebugView.Write("SetValidationStatus inbound string has " + numItm + " items");
					for (ii = 1; ii<= numItm; ii += 1)
					{
						subStr = SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii), parser.ItemLength(ii));
						// A lone "*" is joined with the next item and a closing "*" to form one
						// pattern. For example, the items "*", "ALL", "*" give "*ALL*", and the
						// index skips the two items used.
						if (subStr == "*")
						{
							subStr = subStr + "" + SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii + 1), parser.ItemLength(ii + 1)) + "*";
							ii += 1;
							ii += 1;
						}
						DebugView.Write("SetValidationStatus found fireld = " + subStr);
						// Commas come back as items of their own and are skipped.
						if (subStr != ",")
						{
							DebugView.Write("SetValidationStatus changing field : " + subStr);
							foreach(BaseFieldInformation fieldInfo in mfieldArray)
							{
								// Only the exact pattern "*ALL*" acts as a wildcard. Any other
								// starred pattern matches only a field whose name equals it
								// literally.
								if (subStr == fieldInfo.Name || subStr == fieldInfo.PropertyName || subStr == "*ALL*")
								{
									fieldInfo.CauseValidation = validateOn;
									// Switching validation off also clears any error already shown
									// for the field.
									if (fieldInfo.CauseValidation == false)
									{
										this.clearErrorDetails(fieldInfo.Name);
									}
								}
							}
						}
					}
					if (parser.EndPosition == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Called to set the Enabled field state
		/// </summary>
		/// <param name="enabledOn">enable/disable the fields</param>
		/// <param name="fieldNameString">field name, wild or comma seperated list to act on</param>
		public void SetFieldEnabledStatus([In] bool enabledOn, [In] string fieldNameString)
		{
			string subStr;
			string storeFieldNameString;
			int numItm;
			int ii;

			DebugView.Write("SetFieldEnabledStatus executing, status = " + enabledOn + " : " + fieldNameString);
			storeFieldNameString = fieldNameString.ToUpper();
			//Split the incoming field name list in to its items
			using (FieldNameListParser parser = new FieldNameListParser())
			{
				parser.EndPosition = 1;
				while (true)
				{
					parser.Parse(storeFieldNameString);
					numItm = parser.ItemCount;
					for (ii = 1; ii<= numItm; ii += 1)
					{
						subStr = SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii), parser.ItemLength(ii));
						// The "*" items are joined the same way as in SetFieldValidationStatus.
						if (subStr == "*")
						{
							subStr = subStr + "" + SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii + 1), parser.ItemLength(ii + 1)) + "*";
							ii += 1;
							ii += 1;
						}
						DebugView.Write("SetFieldEnabledStatus found fireld = " + subStr);
						if (subStr != ",")
						{
							DebugView.Write("SetFieldEnabledStatus executing, changing field : " + subStr);
							foreach(BaseFieldInformation fieldInfo in mfieldArray)
							{
								if (subStr == fieldInfo.Name || subStr == fieldInfo.PropertyName || subStr == "*ALL*")
								{
									fieldInfo.IsEnabledState = enabledOn;
									// The notification uses the binding name PropertyName +
									// "IsEnabled", e.g. "CustNameIsEnabled" for "CustName".
									this.RaisePropertyChanged(fieldInfo.PropertyName + "IsEnabled");
								}
							}
						}
					}
					if (parser.EndPosition == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Called to set the ReadOnly field state
		/// </summary>
		/// <param name="readOnlyOn">ReadOnly state to set the fields to</param>
		/// <param name="fieldNameString">field name, wild or comma seperated list to act on</param>
		public void SetFieldReadOnlyStatus([In] bool readOnlyOn, [In] string fieldNameString)
		{
			string subStr;
			string storeFieldNameString;
			int numItm;
			int ii;

			DebugView.Write("SetFieldReadOnlyStatus executing, status = " + readOnlyOn + " : " + fieldNameString);
			storeFieldNameString = fieldNameString.ToUpper();
			//Split the incoming field name list in to its items
			using (FieldNameListParser parser = new FieldNameListParser())
			{
				parser.EndPosition = 1;
				while (true)
				{
					parser.Parse(storeFieldNameString);
					numItm = parser.ItemCount;
					for (ii = 1; ii<= numItm; ii += 1)
					{
						subStr = SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii), parser.ItemLength(ii));
						if (subStr == "*")
						{
							subStr = subStr + "" + SysUtil.RelRange(storeFieldNameString, parser.ItemPosition(ii + 1), parser.ItemLength(ii + 1)) + "*";
							ii += 1;
							ii += 1;
						}
						DebugView.Write("SetFieldReadOnlyStatus found fireld = " + subStr);
						if (subStr != ",")
						{
							DebugView.Write("SetFieldReadOnlyStatus executing, changing field : " + subStr);
							foreach(BaseFieldInformation fieldInfo in mfieldArray)
							{
								if (subStr == fieldInfo.Name || subStr == fieldInfo.PropertyName || subStr == "*ALL*")
								{
									fieldInfo.IsReadOnlyState = readOnlyOn;
									// The notification uses the binding name PropertyName +
									// "IsReadOnly".
									this.RaisePropertyChanged(fieldInfo.PropertyName + "IsReadOnly");
								}
							}
						}
					}
					if (parser.EndPosition == 0)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// All change methods can be overridden at runtime and replaced with a specific method for a screen
		/// </summary>
		/// <param name="fieldName">field to act on</param>
		/// <param name="methodName">method name to assign</param>
		public void AssignChangeMethod([In] string fieldName, [In] string methodName)
		{
			DebugView.Write("AssignChangeMethod executing : field = " + fieldName + " method = " + methodName);
			string storeFieldName = fieldName.ToUpper();
			// Only Name is matched, not PropertyName. A match also switches validation back on for
			// the field.
			foreach(BaseFieldInformation fieldInfo in mfieldArray)
			{
				if (storeFieldName == fieldInfo.Name)
				{
					fieldInfo.CauseValidation = true;
					fieldInfo.ChangeMethodName = methodName;
					DebugView.Write("AssignChangeMethod assigned!!");
				}
			}
		}
		

		/// <summary>
		/// Validate data Method, called on change event or arrival
		/// </summary>
		public event ValidateDataEventHandler ValidateData;

		/// <summary>
		/// Execute method, change event, async so needs to be called back into the object space
		/// </summary>
		public event ExecuteChangeMethodEH ExecuteChangeMethod;

		#region Focus

		/// <summary>
		/// Called when the focus moves in to a field
		/// </summary>
		public event FieldHasFocusEventHandler FieldHasFocus;

		/// <summary>
		/// Called when if the focus is on the current field
		/// </summary>
		/// <param name="fieldName">Name of the field that has the focus</param>
		/// <param name="validateOnHost">Raise the FieldHasFocus event</param>
		public void RaiseFieldHasFocus([In] string fieldName, [In] bool validateOnHost)
		{
			// The focus flag is set every time, but FieldHasFocus is raised only when
			// validateOnHost is true.
			SetFieldFocusFlag(fieldName.ToUpper());
			if (validateOnHost == true)
				FieldHasFocus?.Invoke(fieldName.ToUpper());
		}

		/// <summary>
		/// Called when the focus leaves the field with the current focus
		/// </summary>
		public event FieldLostFocusEventHandler FieldLostFocus;

		/// <summary>
		/// Called to remove all field's focus
		/// </summary>
		/// <param name="fieldName">Name of the field that lost the focus</param>
		/// <param name="validateOnHost">Not used</param>
		public void RaiseFieldLostFocus([In] string fieldName, [In] bool validateOnHost)
		{
			// The focus flag is cleared and FieldLostFocus is always raised; validateOnHost is
			// ignored.
			SetFieldFocusFlag("");
			FieldLostFocus?.Invoke(fieldName.ToUpper());
		}

		#endregion

		#endregion

		#region IPropChanged

		/// <summary>
		/// THe standard property changed event
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Standard property changed event processing
		/// </summary>
		/// <param name="name">name of the property to have changed</param>
		protected void RaisePropertyChanged([In] string name)
		{
			// Notifications are skipped when events are turned off or when running as a server.
			// The object is still marked modified in every case.
			if (mObjectRaisesPropertyChanged == DataObjectNotificationState.RaiseEvents &&
				ThreadSafe.RunningAsServer == false)
			{
				// The notification and IsDataModifiedChanged go through the UI dispatcher, not the
				// caller's thread.
				ThreadSafe.BaseUIDispatcher.Dispatch
				(
						new Action(() =>
						{
							doRaisePropertyChanged(name);
							IsDataModifiedChanged?.Invoke();
						})
				);
			}
			// Every call marks the data modified, including calls made only to report errors or
			// validity.
			mIsDataModified = true;
		}


		private void doRaisePropertyChanged([In] string name)
		{
			if (mPropertyArgs == null)
			{
				mPropertyArgs = new SymphonyPropertyChangedEventArgs();
			}
			mPropertyArgs.mPropertyName = name;
			PropertyChanged?.Invoke(this, mPropertyArgs);
		}

		/// <summary>
		/// Event processing for properties that are on a RPS object
		/// </summary>
		/// <param name="name">The proeprty that has realy changed</param>
		protected void RaiseNonRPSPropertyChanged([In] string name)
		{
			// This skips the notification switch, the dispatcher and the modified flag, and it
			// creates fresh args on each call.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Event processing if the underlying records has changed
		/// </summary>
		protected void RaiseSynergyRecordChanged()
		{
			SynergyRecordChanged?.Invoke();
		}

		/// <summary>
		/// called to set the object in a Error state
		/// </summary>
		/// <param name="errorMessage">Message to display in the error</param>
		public void SetInvalidState([In] string errorMessage)
		{
			DataObjectBase thisObject = this;
			// Error reads this FailReason, so the message stays until the next validation resets
			// it. No entry is added to AllErrors, so the indexer reports nothing for any field.
			mValidateResult.ValidationState = DataValidationState.Error;
			mValidateResult.FailReason = errorMessage;
			mIsDataValid = false;
			thisObject.RaisePropertyChanged("Error");
			thisObject.RaisePropertyChanged("AllErrors");
			thisObject.RaisePropertyChanged("IsDataValid");
			IsDataValidChanged?.Invoke();
		}

		string mOriginalSynergyRecord;

		string mError;

		/// <summary>
		/// Set or get the original synegy record information for save/restore
		/// </summary>
		public string OriginalSynergyRecord
		{
			get
			{
				return mOriginalSynergyRecord;
			}
			set
			{
				// Storing a snapshot counts as a clean point, so the modified flag is cleared.
				mOriginalSynergyRecord = value;
				mIsDataModified = false;
				IsDataModifiedChanged?.Invoke();
			}
		}

		/// <summary>
		/// Called restore the original Synergy record to the data object.
		/// </summary>
		public void RestoreOriginalData()
		{
			// The derived class's SynergyRecord setter receives the snapshot; the modified flag is
			// cleared after it runs.
			SynergyRecord = mOriginalSynergyRecord;
			mIsDataModified = false;
			IsDataModifiedChanged?.Invoke();
		}

		/// <summary>
		/// Used to clear any error state on a field.
		/// </summary>
		/// <param name="fldName">Name of the field</param>
		protected void SetFieldValid([In] string fldName)
		{
			this.clearErrorDetails(fldName);
		}

		/// <summary>
		/// Resets the data object to the new and unmodified state
		/// </summary>
		public virtual void InitData()
		{
			mIsDataModified = false;
			IsDataModifiedChanged?.Invoke();
			mIsNew = true;
			IsNewChanged?.Invoke();
		}

		/// <summary>
		/// Set IsNew state to used
		/// </summary>
		protected void setUsed()
		{
			mIsNew = false;
			IsNewChanged?.Invoke();
		}


		/// <summary>
		/// Classes can now override this method and do extra stuff after the standard init have taken place
		/// </summary>
		public virtual void InitDataPlus()
		{
			InitData();
		}

		/// <summary>
		/// called to set error information for a field
		/// </summary>
		/// <param name="fldName">field to show the error detail against</param>
		/// <param name="errorText">String representing the error provided to the user</param>
		protected void setErrorDetails([In] string fldName, [In] string errorText)
		{
			bool found;
			DataObjectBase thisObject = this;

			// The flag is set before the checks below. ValidateEnteredData therefore treats the
			// error as handled even when the field has validation off and nothing is recorded.
			mBeenInsetErrorDetails = true;
			//Check for field currently validated on
			string storeFieldName = fldName.ToUpper();
			foreach (BaseFieldInformation fieldInfo in mfieldArray)
			{
				// A field with validation off never receives an error; the method returns before
				// changing anything.
				if (storeFieldName == fieldInfo.Name || storeFieldName == fieldInfo.PropertyName)
				{
					if (!fieldInfo.CauseValidation)
					{
						return;
					}
				}
			}
			found = false;
			// Replacing an entry moves it to the end of the list. The loop must stop right after
			// changing the list, because the enumerator cannot continue past a change.
			foreach (DataObjectErrorInfo errInf in mAllErrors)
			{
				if (errInf.FieldName == storeFieldName)
				{
					found = true;
					mAllErrors.Remove(errInf);
					mAllErrors.Add(new DataObjectErrorInfo(storeFieldName, errorText));
					break;
				}
			}
			if (found == false)
			{
				mAllErrors.Add(new DataObjectErrorInfo(storeFieldName, errorText));
				mIsDataValid = false;
			}
			IsDataValidChanged?.Invoke();
			thisObject.RaisePropertyChanged("IsDataValid");
			thisObject.RaisePropertyChanged("AllErrors");
		}

		/// <summary>
		/// Clear the current error details on a field
		/// </summary>
		/// <param name="fldName">field to clear of error detail</param>
		private void clearErrorDetails([In] string fldName)
		{
			string storeFieldName = fldName.ToUpper();
			// At most one entry is removed per name. The break is required because the list
			// changes inside the loop.
			foreach(DataObjectErrorInfo errInf in mAllErrors)
			{
				if (errInf.FieldName == storeFieldName)
				{
					mAllErrors.Remove(errInf);
					break;
				}
			}
			// The object is valid only when no field errors remain. For example, clearing one of
			// two errors leaves it invalid.
			mIsDataValid = true;
			foreach(DataObjectErrorInfo errInf in mAllErrors)
			{
				mIsDataValid = false;
				break;
			}
			IsDataValidChanged?.Invoke();
			this.RaisePropertyChanged("IsDataValid");
		}

		/// <summary>
		/// Implemenation of IDataErrorInfo for WPF error binding, used as default on a field that hasn't
		/// setup its vbinding properly
		/// </summary>
		public string Error
		{
			get
			{
				return mValidateResult.FailReason;
			}
		}

		/// <summary>
		///  Implemenation of IDataErrorInfo for WPF error binding, used as default on a field that hasn't
		/// setup its vbinding properly
		/// </summary>
		/// <param name="columnName">Name of the field to get the error for</param>
		/// <returns>The error text for the field, or null if there is no error</returns>
		public string this[[In] string columnName]
		{
			get
			{
				string msg = null;

				// The match ignores case. A null result means the column has no error, which WPF
				// treats as valid.
				foreach (DataObjectErrorInfo errInf in mAllErrors)
				{
					if (errInf.FieldName.ToUpper() == columnName.ToUpper())
					{
						msg = errInf.ErrorText;
						break;
					}
				}
				return msg;
			}
		}

		/// <summary>
		/// Get a copy of the error information for this object (a shallow copy)
		/// </summary>
		/// <returns>A list for errors in this object</returns>
		public List<DataObjectErrorInfo> ErrorInfomation()
		{
			// The list is new, but the error entries in it are shared with this object.
			List<DataObjectErrorInfo> errList = new List<DataObjectErrorInfo>();
			errList.AddRange(mAllErrors);
			return errList;
		}

		/// <summary>
		/// Get a reference to the actual erros in this object
		/// </summary>
		public List<DataObjectErrorInfo> AllErrors
		{
			get
			{
				// This returns the live list. Changes made through it raise no IsDataValid events.
				return mAllErrors;
			}
		}

		#endregion

		#region Comparator

		/// <summary>
		/// Called to compare data objects, used to compare two objects together in sorting, used for order and also used with the sorting
		/// processing in the Array and DataView components
		/// </summary>
		/// <param name="obj1">First object to compare</param>
		/// <param name="obj2">Second object to compare</param>
		/// <param name="colName">Column name to sort on, may not use this, depends</param>
		/// <param name="sortDir">Direction to sort, may not use this</param>
		/// <returns>The result of the comparison</returns>
		public virtual int CompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
		{
			// Returns 0 for every pair until a derived class overrides it.
			return 0;
		}

		/// <summary>
		/// Called to compare data objects, used to compare two objects together in sorting, used for order and also used with the sorting
		/// processing in the Array and DataView components
		/// </summary>
		/// <param name="obj1">First object to compare</param>
		/// <param name="obj2">Second object to compare</param>
		/// <param name="colName">Column name to sort on, may not use this, depends</param>
		/// <param name="sortDir">Direction to sort, may not use this</param>
		/// <returns>The result of the comparison</returns>
		public virtual int CustomCompareObjects([In] object obj1, [In] object obj2, [In] string colName, [In] SynergySortOrder sortDir)
		{
			return 0;
		}

		#endregion

		#region IVars2
		protected List<string> mFieldNames;
		protected List<string> mFieldHeadings;
		protected Dictionary<string, int> mfieldDictionary;

		#endregion

		#region Properties

		public List<string> FieldNames
		{
			get
			{
				return mFieldNames;
			}
		}

		public List<string> FieldHeadings
		{
			get
			{
				return mFieldHeadings;
			}
		}

		#endregion

		#region New Helpers

		/// <summary>
		/// The 16-byte global record holds a 10-byte RFA at offset 0, filled with spaces, followed
		/// by 6 zero bytes.
		/// </summary>
		const int GlobalRecordSize = 16;
		const int GlobalRFASize = 10;

		/// <summary>
		/// Unmanaged memory holding the global record of this object
		/// </summary>
		IntPtr mGlobalRecord;

		/// <summary>
		/// Record file address held in the global record
		/// </summary>
		AlphaDesc mGlobalRFA;

		/// <summary>
		/// Allocate the global record and initialise the RFA to spaces
		/// </summary>
		private void allocateGlobalRecord()
		{
			mGlobalRecord = SysRoutines.malloc2(GlobalRecordSize);
			byte[] initialData = new byte[GlobalRecordSize];
			for (int pos = 0; pos < GlobalRFASize; pos++)
			{
				initialData[pos] = (byte)' ';
			}
			Marshal.Copy(initialData, 0, mGlobalRecord, GlobalRecordSize);
			mGlobalRFA = new AlphaDesc(mGlobalRecord, 0, GlobalRFASize);
		}

		public AlphaDesc GlobalRFA
		{
			get
			{
				return (AlphaDesc)mGlobalRFA.ValueCopy();
			}
			set
			{
				mGlobalRFA.Store(value);
			}
		}

		public int GetFieldFromStringIndex([In] string fldName)
		{
			// Values are the one-based indexes from staticSetFieldInfo, keyed by the name as
			// passed. An unknown name throws KeyNotFoundException, and before any field is defined
			// the dictionary is null.
			return mfieldDictionary[fldName];
		}

		#endregion

		#region New Code

		/// <summary>
		/// Returns the structure size for this object, if possible
		/// </summary>
		public virtual int StructureSize
		{
			get
			{
				return 0;
			}
		}

		#endregion

		#region Code
		#pragma warning disable 0169,0414

		public delegate void IsDataValidChangedEventHandler();
		public delegate void IsDataModifiedChangedEventHandler();
		public delegate void IsNewChangedEventHandler();
		public delegate void SynergyRecordChangedEventHandler();
		public delegate void ValidateDataEventHandler(ref DataChangedMessage messageData);
		public delegate void ExecuteChangeMethodEH(ref DataChangedMessage messageData);
		public delegate void FieldHasFocusEventHandler(string fieldName);
		public delegate void FieldLostFocusEventHandler(string fieldName);
		#endregion

		~DataObjectBase()
		{
			// Frees the block allocated in the constructor, with the same size.
			SysRoutines.free2(mGlobalRecord, GlobalRecordSize);
		}
	}
}
