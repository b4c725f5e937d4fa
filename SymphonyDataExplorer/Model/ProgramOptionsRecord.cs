/*
 * Wraps a 423-byte Synergy record in unmanaged memory, giving each of its six fields a descriptor
 * over one base pointer: alpha user name, password, server name, data assembly and table mapper
 * method, plus an 8-byte decimal port number. InitDescr binds every descriptor to a pointer and
 * offset, InitStructure resets bytes from InitialValues, and Assign copies the raw record between
 * two bound wrappers. The static Relative descriptors carry the same offsets and lengths without a
 * pointer.
 */
using System;
using System.Runtime.CompilerServices;
using Synergex.SynergyDE;

namespace SymphonyDataExplorer.Model
{
    [SynStructAttribute(md=128,sz=423,nm="SymphonyDataExplorer.Model.STRProgram_options")]
    public sealed partial class ProgramOptionsRecord : IStructWrapper<ProgramOptionsRecord>
    {
        public AlphaDesc RecordDesc;
        public static AlphaDesc RelativeRecordDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=30,of=0)]
        public AlphaDesc username;
        public static AlphaDesc RelativeUsernameDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=70,of=353)]
        public AlphaDesc table_mapper_method;
        public static AlphaDesc RelativeTableMapperDesc;
        [SynLoadAttribute(rt=16,tp=9,sz=8,of=90)]
        public DecimalDesc port_number;
        public static DecimalDesc RelativePortNumberDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=30,of=30)]
        public AlphaDesc password;
        public static AlphaDesc RelativePasswordDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=30,of=60)]
        public AlphaDesc server_name;
        public static AlphaDesc RelativeServerNameDesc;
        [SynLoadAttribute(rt=16,tp=1,sz=255,of=98)]
        public AlphaDesc data_assembly;
        public static AlphaDesc RelativeDataAssemblyDesc;
        private IntPtr recordPointer;
        [SpecialName]
        public static void ResetStatics()
        {
        }
        public ProgramOptionsRecord()
        {
        }
        public ProgramOptionsRecord(ref ProgramOptionsRaw ptr)
        {
            // Binds to the caller's raw struct, then runs InitStructure over all 423 bytes.
            this.InitDescr(SysUtil2.MakePtr<ProgramOptionsRaw>(ref ptr),0);
            this.InitStructure(0,423,3);
        }
        public static ProgramOptionsRecord FromPointer(ref ProgramOptionsRaw ptr)
        {
            ProgramOptionsRecord l_result = new ProgramOptionsRecord();
            // Binds without running InitStructure, so the bytes already in the raw struct are
            // kept.
            l_result.InitDescr(SysUtil2.MakePtr<ProgramOptionsRaw>(ref ptr),0);
            return l_result;
        }
        /// <summary>
        /// The offsets tile the record without gaps: username 0 to 29, password 30 to 59,
        /// server_name 60 to 89, port_number 90 to 97, data_assembly 98 to 352 and
        /// table_mapper_method 353 to 422, so 353 + 70 = 423 ends exactly at the record size. Any
        /// offset or length changed here must change to match in the SynLoad attributes, the static
        /// constructor and the 423 passed to InitStructure.
        /// </summary>
        public void InitDescr(nint ptr, int offs)
        {
            this.RecordDesc = new AlphaDesc(ptr,offs,423);
            this.username = new AlphaDesc(ptr,0+offs,30);
            this.table_mapper_method = new AlphaDesc(ptr,353+offs,70);
            // port_number is a DecimalDesc over 8 bytes, typed tp=9 in its attribute where the
            // alpha fields use tp=1.
            this.port_number = new DecimalDesc(ptr,90+offs,8);
            this.password = new AlphaDesc(ptr,30+offs,30);
            this.server_name = new AlphaDesc(ptr,60+offs,30);
            this.data_assembly = new AlphaDesc(ptr,98+offs,255);
            this.recordPointer = ptr+offs;
        }
        public void InitApply()
        {
            this.InitStructure(0,423,3);
        }
        static ProgramOptionsRecord()
        {
            ProgramOptionsRecord.RelativeRecordDesc = AlphaDesc.CreateRelative(0,423);
            ProgramOptionsRecord.RelativeUsernameDesc = AlphaDesc.CreateRelative(0,30);
            ProgramOptionsRecord.RelativeTableMapperDesc = AlphaDesc.CreateRelative(353,70);
            ProgramOptionsRecord.RelativePortNumberDesc = DecimalDesc.CreateRelative(90,8);
            ProgramOptionsRecord.RelativePasswordDesc = AlphaDesc.CreateRelative(30,30);
            ProgramOptionsRecord.RelativeServerNameDesc = AlphaDesc.CreateRelative(60,30);
            ProgramOptionsRecord.RelativeDataAssemblyDesc = AlphaDesc.CreateRelative(98,255);
        }
        public ProgramOptionsRecord Assign(ProgramOptionsRecord rhs)
        {
            // Copies the entire 423-byte raw struct from rhs's memory into this wrapper's memory;
            // both wrappers must have been bound by InitDescr, since the parameterless constructor
            // leaves recordPointer zero.
            SysUtil2.MakeRef<ProgramOptionsRaw>(this.recordPointer) = SysUtil2.MakeRef<ProgramOptionsRaw>(rhs.recordPointer);
            return this;
        }
        public void InitStructure(int pos, int len, int flg)
        {
            // pos is added to the target pointer and also passed to init, so
            // InitStructure(0,423,3) covers the whole record; flg is not used here.
            SysRoutines.init(this.recordPointer+pos, SysUtil2.MakePtr<ProgramOptionsInitializer>(ref ProgramOptionsRecord.InitialValues), pos, len);
        }
    }
}
