using System;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
  /// <summary>
  /// Web service interface structure.
  /// </summary>
  [SynStruct(md=128, sz=804, nm="Symphony.Harmony.Model.STRTable")]
  public sealed partial class TableRecord:IStructWrapper<TableRecord>
  {
    /// <summary>
    /// Covers all 804 bytes. The field descriptors below are views into the same memory, not
    /// separate storage.
    /// </summary>
    public AlphaDesc FullRecord;
    public static AlphaDesc FullRecordRelative;
    /// <summary>
    /// Offsets are zero-based bytes: name 0-99, assembly name 100-199, fully qualified name
    /// 200-399, REST name 404-603, table spec 604-803. Bytes 400-403 have no descriptor here.
    /// </summary>
    [SynLoad(rt=16, tp=1, sz=200, of=604)]
    public AlphaDesc str_tablespec;
    public static AlphaDesc TableSpecRelative;
    [SynLoad(rt=16, tp=1, sz=200, of=404)]
    public AlphaDesc str_restablename;
    public static AlphaDesc RestTableNameRelative;
    [SynLoad(rt=16, tp=1, sz=200, of=200)]
    public AlphaDesc str_fullyqualifiedname;
    public static AlphaDesc FullyQualifiedNameRelative;
    [SynLoad(rt=16, tp=1, sz=100, of=100)]
    public AlphaDesc str_assemblyname;
    public static AlphaDesc AssemblyNameRelative;
    [SynLoad(rt=16, tp=1, sz=100, of=0)]
    public AlphaDesc str_name;
    public static AlphaDesc NameRelative;
    IntPtr dataPointer;

    public static void ResetStatics()
    {
    }

    public TableRecord()
    {
    }

    /// <summary>
    /// Maps onto the caller's structure and overwrites it with the default image. Create maps the
    /// same memory without resetting it.
    /// </summary>
    public TableRecord(ref TableStructure ptr)
    {
      IntPtr mappedAddress = SysUtil2.MakePtr<TableStructure>(ref ptr);
      this.InitDescr(mappedAddress, 0);
      this.InitBuffer(0, 804, 3);
    }

    public static TableRecord Create(ref TableStructure ptr)
    {
      IntPtr mappedAddress;
      TableRecord retVal = new TableRecord();
      mappedAddress = SysUtil2.MakePtr<TableStructure>(ref ptr);
      retVal.InitDescr(mappedAddress, 0);
      return retVal;
    }

    /// <summary>
    /// Initialize the descriptors
    /// </summary>
    /// <param name="ptr">The address of the data in memory that we are mapping into</param>
    public unsafe void InitDescr(IntPtr ptr, Int32 offs)
    {
      FullRecord = new AlphaDesc(ptr, offs, 804);
      str_tablespec = new AlphaDesc(ptr, 604 + offs, 200);
      str_restablename = new AlphaDesc(ptr, 404 + offs, 200);
      str_fullyqualifiedname = new AlphaDesc(ptr, 200 + offs, 200);
      str_assemblyname = new AlphaDesc(ptr, 100 + offs, 100);
      str_name = new AlphaDesc(ptr, 0 + offs, 100);
      // Base address for Assign and InitBuffer. The parameterless constructor leaves it zero, so
      // InitDescr must run before either of them.
      dataPointer = new IntPtr((byte*) ptr + offs);
    }

    public void InitApply()
    {
      this.InitBuffer(0, 804, 3);
    }

    static TableRecord()
    {
      // These must repeat the offsets and lengths used in InitDescr.
      TableRecord.FullRecordRelative = AlphaDesc.CreateRelative(0, 804);
      TableRecord.TableSpecRelative = AlphaDesc.CreateRelative(604, 200);
      TableRecord.RestTableNameRelative = AlphaDesc.CreateRelative(404, 200);
      TableRecord.FullyQualifiedNameRelative = AlphaDesc.CreateRelative(200, 200);
      TableRecord.AssemblyNameRelative = AlphaDesc.CreateRelative(100, 100);
      TableRecord.NameRelative = AlphaDesc.CreateRelative(0, 100);
    }

    /// <summary>
    /// Raw assign of the record data from another instance
    /// </summary>
    public TableRecord Assign(TableRecord rhs)
    {
      // Copies the whole structure value from the other instance's memory, so both instances must
      // already be mapped.
      SysUtil2.MakeRef<TableStructure>(dataPointer) = SysUtil2.MakeRef<TableStructure>(rhs.dataPointer);
      return this;
    }

    /// <summary>
    /// Init memory to default state, either spaces or binary zeros depending on data types
    /// </summary>
    /// <param name="pos">Ordinal position of the fields to initialize</param>
    /// <param name="len">Length of the record to initialize</param>
    /// <param name="flg">Flags controlling the initialization process</param>
    public unsafe void InitBuffer(int pos, int len, int flg)
    {
      SysRoutines.init((IntPtr) ((byte*) dataPointer + pos), SysUtil2.MakePtr<TableBuffer>(ref TableRecord.Defaults), pos, len);
    }
  }
}
