/*
 * Wraps a 36-byte Synergy record in unmanaged memory, exposing the whole record and its first 32
 * bytes, the field name, as alpha descriptors over one base pointer. InitDescr binds the
 * descriptors to a pointer and offset, InitStructure resets bytes from InitialValues, and Assign
 * copies the raw record between two bound wrappers.
 */
using System;
using System.Runtime.CompilerServices;
using Synergex.SynergyDE;

namespace SymphonyDataExplorer.Model
{
    [SynStructAttribute(md=128,sz=36,nm="SymphonyDataExplorer.Model.STRData_fields")]
    public sealed partial class DataFieldsRecord : IStructWrapper<DataFieldsRecord>
    {
        public AlphaDesc RecordDesc;
        public static AlphaDesc RelativeRecordDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=32,of=0)]
        public AlphaDesc field_name;
        public static AlphaDesc RelativeFieldNameDesc;
        private IntPtr recordPointer;
        [SpecialName]
        public static void ResetStatics()
        {
        }
        public DataFieldsRecord()
        {
        }
        public DataFieldsRecord(ref DataFieldsRaw ptr)
        {
            // Binds to the caller's raw struct, then runs InitStructure over all 36 bytes.
            this.InitDescr(SysUtil2.MakePtr<DataFieldsRaw>(ref ptr),0);
            this.InitStructure(0,36,3);
        }
        public static DataFieldsRecord FromPointer(ref DataFieldsRaw ptr)
        {
            DataFieldsRecord l_result = new DataFieldsRecord();
            // Binds without running InitStructure, so the bytes already in the raw struct are
            // kept.
            l_result.InitDescr(SysUtil2.MakePtr<DataFieldsRaw>(ref ptr),0);
            return l_result;
        }
        public void InitDescr(nint ptr, int offs)
        {
            this.RecordDesc = new AlphaDesc(ptr,offs,36);
            this.field_name = new AlphaDesc(ptr,0+offs,32);
            this.recordPointer = ptr+offs;
        }
        public void InitApply()
        {
            this.InitStructure(0,36,3);
        }
        static DataFieldsRecord()
        {
            DataFieldsRecord.RelativeRecordDesc = AlphaDesc.CreateRelative(0,36);
            DataFieldsRecord.RelativeFieldNameDesc = AlphaDesc.CreateRelative(0,32);
        }
        public DataFieldsRecord Assign(DataFieldsRecord rhs)
        {
            // Copies the whole raw struct from rhs's memory into this wrapper's memory; both
            // wrappers must have been bound by InitDescr, since the parameterless constructor
            // leaves recordPointer zero.
            SysUtil2.MakeRef<DataFieldsRaw>(this.recordPointer) = SysUtil2.MakeRef<DataFieldsRaw>(rhs.recordPointer);
            return this;
        }
        public void InitStructure(int pos, int len, int flg)
        {
            SysRoutines.init(this.recordPointer+pos, SysUtil2.MakePtr<FieldInitializer>(ref DataFieldsRecord.InitialValues), pos, len);
        }
    }
}
