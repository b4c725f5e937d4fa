/*
 * Wraps an 800-byte unmanaged routine record and exposes its text fields as AlphaDesc views over
 * fixed byte ranges. The static descriptors hold offsets relative to the record start. The
 * instance descriptors are bound to a real pointer by InitDescr, which must run before Assign or
 * InitBuffer because both use dataPtr. The buffer constructor binds the descriptors and then
 * initializes all 800 bytes, while FromPointer only binds them and leaves the existing contents as
 * they are.
 */
namespace Symphony.Harmony.Model
{
	using System;
	using Synergex.SynergyDE;

	[SynStruct(md = 128, sz = 800, nm = "Symphony.Harmony.Model.STRRoutine")]
	public unsafe sealed partial class RoutineRecord : IStructWrapper<RoutineRecord>
	{
		public static AlphaDesc FullRecordDesc;
		public static AlphaDesc FullyQualifiedNameDesc;
		public static AlphaDesc ClassNameDesc;
		public static AlphaDesc AssemblyDesc;
		public static AlphaDesc ReturnTypeDesc;
		public static AlphaDesc NameDesc;
		IntPtr dataPtr;
		#region Construct, Descr, Desc, Apply, InitNew

		static RoutineRecord()
		{
			// Layout is name 0–100, class name 100–300, assembly 300–400, fully qualified name
			// 400–600 and return type 600–800, so the five fields tile the record with no overlap.
			FullRecordDesc = AlphaDesc.CreateRelative(0, 800);
			FullyQualifiedNameDesc = AlphaDesc.CreateRelative(400, 200);
			ClassNameDesc = AlphaDesc.CreateRelative(100, 200);
			AssemblyDesc = AlphaDesc.CreateRelative(300, 100);
			ReturnTypeDesc = AlphaDesc.CreateRelative(600, 200);
			NameDesc = AlphaDesc.CreateRelative(0, 100);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static void InitStatics()
		{
		}


		public RoutineRecord()
		{
		}

		public RoutineRecord(ref RoutineBuffer ptr)
		{
			var thisPtr = SysUtil2.MakePtr(ref ptr);
			InitDescr(thisPtr, 0);
			InitBuffer(0, 800, 3);
		}

		public static RoutineRecord FromPointer(ref RoutineBuffer ptr)
		{
			RoutineRecord retVal;
			IntPtr thisPtr;

			retVal = new RoutineRecord();
			thisPtr = SysUtil2.MakePtr(ref ptr);
			retVal.InitDescr(thisPtr, 0);
			return retVal;
		}

		public void InitDescr(IntPtr ptr, int offs)
		{
			FullRecord = new AlphaDesc(ptr, offs, 800);
			str_fullyqualifiedname = new AlphaDesc(ptr, 400 + offs, 200);
			str_classname = new AlphaDesc(ptr, 100 + offs, 200);
			str_assembly = new AlphaDesc(ptr, 300 + offs, 100);
			str_returntype = new AlphaDesc(ptr, 600 + offs, 200);
			str_name = new AlphaDesc(ptr, 0 + offs, 100);
			// Points at the record's first byte (ptr plus offs), which is where Assign and
			// InitBuffer address it.
			dataPtr = (IntPtr)((byte*)ptr + offs);
		}

		public void InitApply()
		{
			InitBuffer(0, 800, 3);
		}

		#endregion

		#region Core IO

		public RoutineRecord Assign(RoutineRecord rhs)
		{
			// Copies the whole RoutineBuffer from rhs's memory into this record's memory, so both
			// instances must already be bound.
			SysUtil2.MakeRef<RoutineBuffer>(dataPtr) = SysUtil2.MakeRef<RoutineBuffer>(rhs.dataPtr);
			return this;
		}

		public void InitBuffer(int pos, int len, int flg)
		{
			// Initializes len bytes starting pos bytes into the record, passing the Defaults image
			// and pos to init; for example, InitBuffer(0, 800, 3) covers the full record.
			SysRoutines.init((IntPtr)((byte*)dataPtr + pos), SysUtil2.MakePtr<DefaultImage>(ref Defaults), pos, len);
		}

		#endregion

		#region Fields

		public AlphaDesc FullRecord;
		[SynLoad(rt = 16, tp = 1, sz = 200, of = 400)]
		public AlphaDesc str_fullyqualifiedname;
		[SynLoad(rt = 16, tp = 1, sz = 200, of = 100)]
		public AlphaDesc str_classname;
		[SynLoad(rt = 16, tp = 1, sz = 100, of = 300)]
		public AlphaDesc str_assembly;
		[SynLoad(rt = 16, tp = 1, sz = 200, of = 600)]
		public AlphaDesc str_returntype;
		[SynLoad(rt = 16, tp = 1, sz = 100, of = 0)]
		public AlphaDesc str_name;
		#endregion
	}
}
