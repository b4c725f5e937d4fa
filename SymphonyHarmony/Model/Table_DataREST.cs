/*
 * Exposes a table record held in natively allocated memory as a JSON-serializable data object.
 * Each instance allocates 808 bytes and views the first 804 through TableRecordBuffer as a
 * TableStructure, reaching fields via TableDataHandle, TableRecordFields and TableRecord. String
 * properties pass through the alpha converter, while Restable reads its Boolean straight from
 * memory. Every setter appends its name to FieldList, and a static member list shared by all
 * instances selects the serializable properties. The finalizer frees the memory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Synergex.SynergyDE;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Symphony.Conductor.Model;
using Symphony.Conductor.Converters;

namespace Symphony.Harmony.Model
{
	[JsonObject(MemberSerialization.OptIn)]
	public class Table_DataREST:DataObjectBase
	{
		/// <summary>
		/// Shared by every instance and rebuilt by DefineSerialiazableDataElements; constructors
		/// fill it only while it is null, so a custom list set earlier stays in force for instances
		/// created later.
		/// </summary>
		public static System.Collections.Generic.List<System.Reflection.MemberInfo> SynergyMemberInfo;
		/// <summary>
		/// Holds comma-separated names of the properties set since construction, in order. Setting
		/// Name then Tablespec gives "Name,Tablespec", and setting a property twice lists it twice.
		/// Setters read its Length, so constructors set it to empty first.
		/// </summary>
		private string mFieldList;
		private SynergyDecimalDateConverter mDateConveter;
		private SynergyAlphaConverter mAlphaConveter;
		private SynergyDecimalConverter mDecimalConveter;
		private SynergyImpliedDecimalConverter mImpliedDecimalConveter;
		private SynergyIntConverter mIntegerConveter;
		private SynergyLongConverter mLongConveter;
		private SynergyAlphaYNConverter mAlphaYNConveter;
		[JsonProperty]
		public string Name
		{
			get
			{
				// Copies the alpha field out of the record, then converts that copy to a string.
				return (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.RecordView.mTable_main.str_name.ValueCopy(), null, null, null);
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.str_name.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0)
					mFieldList += "Name";
				else
					mFieldList += "," + "Name";
			}
		}
		[JsonProperty]
		public string Assemblyname
		{
			get
			{
				return (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.RecordView.mTable_main.str_assemblyname.ValueCopy(), null, null, null);
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.str_assemblyname.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0)
					mFieldList += "Assemblyname";
				else
					mFieldList += "," + "Assemblyname";
			}
		}
		[JsonProperty]
		public string Fullyqualifiedname
		{
			get
			{
				return (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.RecordView.mTable_main.str_fullyqualifiedname.ValueCopy(), null, null, null);
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.str_fullyqualifiedname.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0)
					mFieldList += "Fullyqualifiedname";
				else
					mFieldList += "," + "Fullyqualifiedname";
			}
		}
		[JsonProperty]
		public Boolean Restable
		{
			get
			{
				// Reinterprets the raw record memory as TableRecordStorage and reads the flag
				// directly, bypassing RecordView and the converters used by the string properties.
				return SysUtil2.MakeRef<TableRecordStorage>(this.RecordPointer).Buffer.mTable_main.str_restable;
			}
			set
			{
				SysUtil2.MakeRef<TableRecordStorage>(this.RecordPointer).Buffer.mTable_main.str_restable = value;
				if (mFieldList.Length == 0)
					mFieldList += "Restable";
				else
					mFieldList += "," + "Restable";
			}
		}
		[JsonProperty]
		public string Restablename
		{
			get
			{
				return (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.RecordView.mTable_main.str_restablename.ValueCopy(), null, null, null);
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.str_restablename.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0)
					mFieldList += "Restablename";
				else
					mFieldList += "," + "Restablename";
			}
		}
		[JsonProperty]
		public string Tablespec
		{
			get
			{
				return (string)mAlphaConveter.Convert((AlphaDesc)RecordHandle.RecordView.mTable_main.str_tablespec.ValueCopy(), null, null, null);
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.str_tablespec.Store((AlphaDesc)mAlphaConveter.ConvertBack(value, null, null, null));
				if (mFieldList.Length == 0)
					mFieldList += "Tablespec";
				else
					mFieldList += "," + "Tablespec";
			}
		}
		public IntPtr RecordPointer;
		public TableDataHandle RecordHandle;
		public void InitializeConverters(int pos, int len, int flg)
		{
			mDateConveter = new SynergyDecimalDateConverter();
			mAlphaConveter = new SynergyAlphaConverter();
			mDecimalConveter = new SynergyDecimalConverter();
			mImpliedDecimalConveter = new SynergyImpliedDecimalConverter();
			mIntegerConveter = new SynergyIntConverter();
			mLongConveter = new SynergyLongConverter();
			mAlphaYNConveter = new SynergyAlphaYNConverter();
		}
		/// <summary>
		/// RecordPointer is still zero when a constructor starts, so each instance allocates and
		/// zeroes its own record before it builds the field views and converters.
		/// </summary>
		public Table_DataREST()
		{
			if (this.RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				this.RecordHandle = new TableDataHandle(ref SysUtil2.MakeRef<TableRecordStorage>(this.RecordPointer));
				InitializeConverters(0, 808, 3);
			}
			mFieldList = string.Empty;
			if (SynergyMemberInfo == null)
				this.DefineSerialiazableDataElements(null);
		}
		public Table_DataREST([In]string SynRec)
		{
			if (this.RecordPointer == IntPtr.Zero)
			{
				AllocateRecord();
				this.RecordHandle = new TableDataHandle(ref SysUtil2.MakeRef<TableRecordStorage>(this.RecordPointer));
				InitializeConverters(0, 808, 3);
			}
			mFieldList = string.Empty;
			// Loads the whole record from the string once storage exists, so the field views read
			// the supplied data while FieldList stays empty.
			this.SynergyRecord = SynRec;
			if (SynergyMemberInfo == null)
				this.DefineSerialiazableDataElements(null);
		}
		/// <summary>
		/// Copies the server object's full record string into this record, replacing every field at
		/// once.
		/// </summary>
		public void PutServerObject([In]Model.Table_Data inputObject)
		{
			this.SynergyRecord = inputObject.SynergyRecord;
		}
		public void DefineSerialiazableDataElements([In]System.Collections.Generic.List<String> fieldList)
		{
			// Clearing the existing static list makes the new definition replace the previous one
			// rather than extend it.
			if (SynergyMemberInfo == null)
				SynergyMemberInfo = new List<System.Reflection.MemberInfo>();
			else
				SynergyMemberInfo.Clear();
			System.Type t = typeof(Table_DataREST);
			// A null list registers all six properties. Otherwise each name keeps its first
			// character and lowercases the rest before lookup, so "FULLYQUALIFIEDNAME" or
			// "FullyQualifiedName" becomes "Fullyqualifiedname". A name matching no property adds
			// null, because GetRuntimeProperty returns null when nothing is found.
			if (fieldList == null)
			{
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Name"));
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Assemblyname"));
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Fullyqualifiedname"));
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Restable"));
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Restablename"));
				SynergyMemberInfo.Add(t.GetRuntimeProperty("Tablespec"));
			}
			else
				foreach (string i in fieldList)
					SynergyMemberInfo.Add(t.GetRuntimeProperty(SysUtil.RelRange(i, 1, 1) + SysUtil.AbsRange(i, 2, i.Length).ToLower()));
		}
		/// <summary>
		/// Gets or replaces the entire record as one string through FullRecord, bypassing the
		/// per-field converters and FieldList.
		/// </summary>
		public override string SynergyRecord
		{
			get
			{
				return this.RecordHandle.RecordView.mTable_main.FullRecord.ToString();
			}
			set
			{
				this.RecordHandle.RecordView.mTable_main.FullRecord.Store(value);
			}
		}
		public override void InitialValidateData()
		{
		}
		/// <summary>
		/// Reports the 804-byte record size, not the 808 bytes that AllocateRecord reserves.
		/// </summary>
		public override int StructureSize
		{
			get
			{
				return 804;
			}
		}
		public override void SetFieldFocusFlag([In]string fieldName)
		{
		}
		public string FieldList
		{
			get
			{
				return mFieldList;
			}
		}
		[StructLayout(LayoutKind.Explicit, Size = 804)]
		[SynRecord(sz = 804, of = 0, df = 262160, md = unchecked((int)0x80000000), nm = "Symphony.Harmony.Model.Table_DataREST.#1")]
		public struct TableRecordBuffer
		{
			[FieldOffset(0)]
			public TableStructure mTable_main;
		}
		[SynRecord(sz = 804, of = 0, df = 262160, md = unchecked((int)0x80000000), nm = "Symphony.Harmony.Model.Table_DataREST.#1")]
		public sealed class TableRecordFields
		{
			public TableRecordFields([In] ref TableRecordBuffer ptr)
			{
				this.mTable_main = new TableRecord(ref ptr.mTable_main);
			}
		[SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRTable", of = 0, ac = 1)]
			public TableRecord mTable_main;
		}
		/// <summary>
		/// Native storage of 808 bytes whose leading 804 hold the buffer; this size matches the
		/// amount allocated and freed.
		/// </summary>
		[StructLayout(LayoutKind.Explicit, Size = 808)]
		public struct TableRecordStorage
		{
			[FieldOffset(0)]
			public TableRecordBuffer Buffer;
		}
		public sealed class TableDataHandle
		{
			public TableDataHandle([In] ref TableRecordStorage storage)
			{
				this.RecordView = new TableRecordFields(ref storage.Buffer);
			}
			public TableRecordFields RecordView;
		}
		private void AllocateRecord()
		{
			this.RecordPointer = SysRoutines.malloc2(808);
			// Writes a default value over the whole block, so the record starts as all zero bytes
			// before the views are built over it.
			SysUtil2.MakeRef<TableRecordStorage>(this.RecordPointer) = default(TableRecordStorage);
		}
		/// <summary>
		/// Frees the block when the object is collected, passing the same 808-byte size that
		/// AllocateRecord used.
		/// </summary>
		~Table_DataREST()
		{
			SysRoutines.free2(this.RecordPointer, 808);
		}
	}
}
