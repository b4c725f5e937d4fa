/*
 * Wraps a 204-byte parameter record held in unmanaged memory and exposes three of its fields,
 * Name, Type and Isreturned, as JSON-serializable properties. The constructor allocates 208 bytes,
 * zero-fills them, builds the ParameterAccessor view over that storage and creates the converters,
 * in that order. Name and Type go through that view and mAlphaConveter, while Isreturned reads and
 * writes the storage directly through NativeHandle. Each property setter appends its name to
 * FieldList. The static SynergyMemberInfo list of reflected properties is shared by every
 * instance. The finalizer frees the memory.
 */
using System;
using System.Text;
using System.ServiceModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Reflection;
using Symphony.Conductor;
using Symphony.Conductor.Model;
using Symphony.Core;
using Symphony.Conductor.Converters;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;


namespace Symphony.Harmony.Model
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Parameter_DataREST:DataObjectBase {
		/// <summary>
		/// Comma-separated names of properties assigned since construction. Repeats are kept, so
		/// setting Name, Type, then Name again gives "Name,Type,Name".
		/// </summary>
		private string mFieldList;
		/// <summary>
		/// Built in InitConverters. Of these, the shown properties use only mAlphaConveter, for
		/// Name and Type.
		/// </summary>
		private SynergyDecimalDateConverter mDateConveter;
		private SynergyAlphaConverter mAlphaConveter;
		private SynergyDecimalConverter mDecimalConveter;
		private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
		private SynergyIntConverter mIntegerConveter;
		private SynergyLongConverter mLongConveter;
		private SynergyAlphaYNConverter mAlphaYNConveter;
		[Synergex.SynergyDE.SynRecord(md = -2147483648, sz = 204, of = 0, df = 262160, nm = "Symphony.Harmony.Model.Parameter_DataREST.#1")]
		public sealed class ParameterView {
			[Synergex.SynergyDE.SynLoad(tp = 44, of = 0, tn = "Symphony.Harmony.Model.STRParameter", ac = 1)]
			public StrParameter mParameter_main;
			/// <summary>
			/// StrParameter is built by ref over the buffer's structure, so reads and writes
			/// through the view reach the record's bytes.
			/// </summary>
			public ParameterView(ref ParameterBuffer ptr) {
				mParameter_main = new StrParameter(ref ptr.mParameter_main);
			}
		}
		public sealed class ParameterAccessor {
			public ParameterView View;
			public ParameterAccessor(ref ParameterStorage storage) {
				View = new ParameterView(ref storage.Buffer);
			}
		}
		[StructLayout(LayoutKind.Explicit, Size = 204)]
		[Synergex.SynergyDE.SynRecord(md = -2147483648, sz = 204, of = 0, df = 262160, nm = "Symphony.Harmony.Model.Parameter_DataREST.#1")]
		public struct ParameterBuffer {
			[FieldOffset(0)]
			public ParameterStructure mParameter_main;
		}
		/// <summary>
		/// 208 bytes, 4 more than the 204-byte ParameterBuffer. The size must stay equal to the 208
		/// passed to malloc2 and free2.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 208)]
		public struct ParameterStorage {
			[FieldOffset(0)]
			public ParameterBuffer Buffer;
		}
		public IntPtr NativeHandle;
		public ParameterAccessor RecordAccessor;
		[JsonProperty]
		public string Name {
			get {
				// Converts a copy of the alpha field to a string. The three trailing arguments are
				// passed as null.
				return (String) mAlphaConveter.Convert(RecordAccessor.View.mParameter_main.str_name.ValueCopy(), null, null, null);
			}
			set {
				// Stores the converted value first and then records the field name. The first name
				// goes in bare, and later names are prefixed with a comma.
				RecordAccessor.View.mParameter_main.str_name.Store((AlphaDesc) mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0) {
					mFieldList += "Name";
				}
 else {
					mFieldList += "," + "Name";
				}
			}
		}
		[JsonProperty]
		public string Type {
			get {
				return (String) mAlphaConveter.Convert(RecordAccessor.View.mParameter_main.str_type.ValueCopy(), null, null, null);
			}
			set {
				RecordAccessor.View.mParameter_main.str_type.Store((AlphaDesc) mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0) {
					mFieldList += "Type";
				}
 else {
					mFieldList += "," + "Type";
				}
			}
		}
		[JsonProperty]
		public bool Isreturned {
			get {
				// Reaches the same storage as RecordAccessor, because the accessor was built from
				// the same MakeRef of NativeHandle.
				return SysUtil2.MakeRef<ParameterStorage>(NativeHandle).Buffer.mParameter_main.str_isreturned;
			}
			set {
				SysUtil2.MakeRef<ParameterStorage>(NativeHandle).Buffer.mParameter_main.str_isreturned = value;
				if (mFieldList.Length == 0) {
					mFieldList += "Isreturned";
				}
 else {
					mFieldList += "," + "Isreturned";
				}
			}
		}
		public override string SynergyRecord {
			get {
				// Exposes the whole record as one string through parameter_s, unlike the per-field
				// properties.
				return RecordAccessor.View.mParameter_main.parameter_s.ToString();
			}
			set {
				RecordAccessor.View.mParameter_main.parameter_s.Store(value);
			}
		}
		/// <summary>
		/// Has to run before any Name or Type access, because those accessors dereference
		/// mAlphaConveter.
		/// </summary>
		public void InitConverters(int pos, int len, int flg) {
			mDateConveter = new SynergyDecimalDateConverter();
			mAlphaConveter = new SynergyAlphaConverter();
			mDecimalConveter = new SynergyDecimalConverter();
			mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
			mIntegerConveter = new SynergyIntConverter();
			mLongConveter = new SynergyLongConverter();
			mAlphaYNConveter = new SynergyAlphaYNConverter();
		}
		public override void InitialValidateData() {
		}
		public override void SetFieldFocusFlag(string fieldName) {
		}
		public override int StructureSize {
			get {
				return 204;
			}
		}
		public string FieldList {
			get {
				return mFieldList;
			}
		}
		/// <summary>
		/// NativeHandle is allocated before the accessor is built, since the accessor takes a
		/// reference into that memory. SynergyMemberInfo is static, so the list is filled only if
		/// no earlier instance has filled it.
		/// </summary>
		public Parameter_DataREST() {
			if (NativeHandle == IntPtr.Zero) {
				AllocateData();
				RecordAccessor = new ParameterAccessor(ref SysUtil2.MakeRef<ParameterStorage>(NativeHandle));
				InitConverters(0, 208, 3);
			}
			mFieldList = String.Empty;
			if (SynergyMemberInfo == null) {
				DefineSerialiazableDataElements(null);
			}
		}
		/// <summary>
		/// Chains to the parameterless constructor so memory exists before SynRec is stored.
		/// Storing through SynergyRecord does not touch mFieldList, so FieldList stays empty.
		/// </summary>
		public Parameter_DataREST(string SynRec):this() {
			mFieldList = String.Empty;
			SynergyRecord = SynRec;
			if (SynergyMemberInfo == null) {
				DefineSerialiazableDataElements(null);
			}
		}
		private void AllocateData() {
			// Assigning default(ParameterStorage) writes 208 zero bytes over memory whose prior
			// contents are unknown.
			NativeHandle = SysRoutines.malloc2(208);
			SysUtil2.MakeRef<ParameterStorage>(NativeHandle) = default(ParameterStorage);
		}
		~Parameter_DataREST() {
			// Frees with the same 208-byte size that was passed to malloc2.
			SysRoutines.free2(NativeHandle, 208);
		}
		public void PutServerObject(Parameter_Data inputObject) {
			// Copies the entire record in string form rather than field by field.
			SynergyRecord = inputObject.SynergyRecord;
		}
		/// <summary>
		/// Static, so a call on any instance replaces the list that every instance sees.
		/// </summary>
		public static List<MemberInfo> SynergyMemberInfo;
		public void DefineSerialiazableDataElements(List<string> fieldList)
		{
			// An existing list is cleared and reused rather than replaced.
			if (SynergyMemberInfo == null)
			{
				SynergyMemberInfo = new List<MemberInfo>();
			}
			else
			{
				SynergyMemberInfo.Clear();
			}
			Type thisType = typeof(Parameter_DataREST);
			if (fieldList == null) //load all fields
			{
				SynergyMemberInfo.Add(thisType.GetRuntimeProperty("Name"));
				SynergyMemberInfo.Add(thisType.GetRuntimeProperty("Type"));
				SynergyMemberInfo.Add(thisType.GetRuntimeProperty("Isreturned"));
			}
			else //only load those fields contained in the FieldList
			{
				foreach (string elem in fieldList)
				{
					// Keeps the first character and lowercases the rest, so "ISRETURNED" becomes
					// "Isreturned". An empty entry makes Substring(0,1) throw.
					SynergyMemberInfo.Add(thisType.GetRuntimeProperty(elem.Substring(0,1) + elem.Substring(1).ToLower()));
				}
			}
		}
	}
}
