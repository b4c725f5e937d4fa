/*
 * Wraps the 52-byte SysinfoStructure with descriptors for the API, framework and Synergy version
 * text and the current domain count. The constructor that takes a struct maps it and resets it to
 * defaults. CreateFrom only maps it, leaving the existing bytes as they are. The static
 * constructor builds relative descriptors that hold offset and length without any address. Assign
 * and InitRegion work through recordPointer, so InitDescr must have run first.
 */
using System;

namespace Symphony.Harmony.Model
{
    [Synergex.SynergyDE.SynStructAttribute(md = 128, sz = 52, nm = "Symphony.Harmony.Model.STRSysinfo")]
    public sealed partial class SysInfo : Synergex.SynergyDE.IStructWrapper<SysInfo>
    {
        public Synergex.SynergyDE.AlphaDesc FullRecord;
        /// <summary>
        /// Static relative descriptors mirror the instance ones by offset and length, but are not
        /// tied to any record address.
        /// </summary>
        public static Synergex.SynergyDE.AlphaDesc FullRecordDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 15, of = 10)]
        public Synergex.SynergyDE.AlphaDesc str_framework_verison;
        public static Synergex.SynergyDE.AlphaDesc FrameworkVersionDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 22, sz = 4, of = 48)]
        public Synergex.SynergyDE.IntegerDesc str_current_domain_count;
        public static Synergex.SynergyDE.IntegerDesc CurrentDomainCountDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 10, of = 0)]
        public Synergex.SynergyDE.AlphaDesc str_api_verion;
        public static Synergex.SynergyDE.AlphaDesc ApiVersionDescriptor;
        [Synergex.SynergyDE.SynLoad(rt = 16, tp = 1, sz = 15, of = 25)]
        public Synergex.SynergyDE.AlphaDesc str_synergy_version;
        public static Synergex.SynergyDE.AlphaDesc SynergyVersionDescriptor;
        /// <summary>
        /// Set by InitDescr to the record start (ptr + offs); it stays zero on an instance made
        /// with the parameterless constructor.
        /// </summary>
        private IntPtr recordPointer;
        #region Initialization
        public SysInfo()
            : base()
        {
        }

        /// <summary>
        /// Unlike the ref constructor, this skips InitRegion, so data already in the struct is
        /// kept.
        /// </summary>
        public static SysInfo CreateFrom(ref SysinfoStructure ptr)
        {
            System.IntPtr mappedAddress;
            SysInfo retval = new SysInfo();
            mappedAddress = Synergex.SynergyDE.SysUtil2.MakePtr<SysinfoStructure>(ref ptr);
            retval.InitDescr(mappedAddress, 0);
            return retval;
        }

        public SysInfo(ref SysinfoStructure ptr)
        {
            System.IntPtr mappedAddress;
            mappedAddress = Synergex.SynergyDE.SysUtil2.MakePtr<SysinfoStructure>(ref ptr);
            InitDescr(mappedAddress, 0);
            // Blanks the text fields and zeroes bytes 40–51 straight after mapping.
            InitRegion(0, 52, 3);
        }

        /// <summary>
        /// offs lets the record sit inside a larger buffer: with offs 100, the API version maps to
        /// bytes 100–109 and the domain count to 148–151.
        /// </summary>
        public unsafe void InitDescr(IntPtr ptr, int offs)
        {
            FullRecord = new Synergex.SynergyDE.AlphaDesc(ptr, offs, 52);
            str_framework_verison = new Synergex.SynergyDE.AlphaDesc(ptr, (10 + offs), 15);
            str_current_domain_count = new Synergex.SynergyDE.IntegerDesc(ptr, (48 + offs), 4);
            str_api_verion = new Synergex.SynergyDE.AlphaDesc(ptr, (0 + offs), 10);
            str_synergy_version = new Synergex.SynergyDE.AlphaDesc(ptr, (25 + offs), 15);
            recordPointer = new IntPtr(((byte*)ptr) + offs);
        }

        /// <summary>
        /// Resets all 52 bytes, for instance after CreateFrom mapped a struct without clearing it.
        /// </summary>
        public void InitApply()
        {
            InitRegion(0, 52, 3);
        }

        static SysInfo()
        {
            FullRecordDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(0, 52);
            FrameworkVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(10, 15);
            CurrentDomainCountDescriptor = Synergex.SynergyDE.IntegerDesc.CreateRelative(48, 4);
            ApiVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(0, 10);
            SynergyVersionDescriptor = Synergex.SynergyDE.AlphaDesc.CreateRelative(25, 15);
        }
        #endregion

        public static void NoOperation()
        {
        }

        public SysInfo Assign(SysInfo rhs)
        {
            // Copies the whole 52-byte struct from rhs's record into this one; both instances must
            // already be mapped.
            Synergex.SynergyDE.SysUtil2.MakeRef<SysinfoStructure>(recordPointer) = Synergex.SynergyDE.SysUtil2.MakeRef<SysinfoStructure>(rhs.recordPointer);
            return this;
        }

        public unsafe void InitRegion(int pos, int len, int flg)
        {
            // Copies from the Defaults image into the record, starting pos bytes into
            // recordPointer.
            Synergex.SynergyDE.SysRoutines.init(new IntPtr(((byte*)recordPointer) + pos), Synergex.SynergyDE.SysUtil2.MakePtr<DefaultImage>(ref Defaults), pos, len);
        }
    }
}
