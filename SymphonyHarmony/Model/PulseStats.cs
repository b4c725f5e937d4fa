/*
 * Lays typed descriptors over a 130-byte record of dates, timeouts, call counts, byte counts and
 * response times at fixed byte offsets. InitDescr binds every instance descriptor to a memory
 * address and stores that address in dataPointer. InitRecord, InitApply and Assign all depend on
 * dataPointer. The ref constructor binds and then initializes the record, while FromPointer only
 * binds. The static constructor builds address-free relative descriptors with the same offsets.
 * Changing the layout therefore means editing the SynLoad attributes, InitDescr and the static
 * constructor together.
 */
using System;
using Symphony.Core;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRPulse", sz = 130, md = 128)]
    public sealed partial class PulseStats : IStructWrapper<PulseStats>
    {
        #region extra
        /// <summary>
        /// Covers all 130 bytes as one alpha field, so it overlaps every typed field below.
        /// </summary>
        public AlphaDesc RecordDesc;
        #endregion extra
        #region static extra
        public static AlphaDesc RelativeRecordDesc;
        #endregion static extra
        /// <summary>
        /// The declaration order differs from the byte order, because each field's position comes
        /// from its offset. The fields fill 0 to 129 without gaps, ending with str_bytes_sent at
        /// 122 to 129.
        /// </summary>
        [SynLoad(of = 110, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_client_server_timeouts;
        public static IntegerDesc ClientServerTimeoutsDesc;
        [SynLoad(of = 28, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_number_of_log_files;
        public static IntegerDesc NumberOfLogFilesDesc;
        [SynLoad(of = 64, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_number_update_calls;
        public static IntegerDesc NumberUpdateCallsDesc;
        [SynLoad(of = 48, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_number_delete_calls;
        public static IntegerDesc NumberDeleteCallsDesc;
        [SynLoad(of = 20, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_max_active_domains;
        public static IntegerDesc MaxActiveDomainsDesc;
        [SynLoad(of = 10, tp = 21, sz = 2, rt = 16)]
        public IntegerDesc str_log_minute;
        public static IntegerDesc LogMinuteDesc;
        /// <summary>
        /// A 10-byte implied-decimal field given 6 as its precision. The minimum, maximum and
        /// average response-time fields sit back to back at 80, 90 and 100.
        /// </summary>
        [SynLoad(of = 100, tp = 24, sz = 10, pr = 6, rt = 16)]
        public ImpliedDecimalDesc str_agv_response_time;
        public static ImpliedDecimalDesc AgvResponseTimeDesc;
        [SynLoad(of = 56, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_number_insert_calls;
        public static IntegerDesc NumberInsertCallsDesc;
        [SynLoad(of = 114, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_bytes_recieved;
        public static IntegerDesc BytesReceivedDesc;
        [SynLoad(of = 32, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_number_exec_calls;
        public static IntegerDesc NumberExecCallsDesc;
        [SynLoad(of = 12, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_domain_timeout;
        public static IntegerDesc DomainTimeoutDesc;
        [SynLoad(of = 80, tp = 24, sz = 10, pr = 6, rt = 16)]
        public ImpliedDecimalDesc str_min_response_time;
        public static ImpliedDecimalDesc MinResponseTimeDesc;
        [SynLoad(of = 24, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_log_file_expire_days;
        public static IntegerDesc LogFileExpireDaysDesc;
        [SynLoad(of = 8, tp = 21, sz = 2, rt = 16)]
        public IntegerDesc str_log_hour;
        public static IntegerDesc LogHourDesc;
        [SynLoad(of = 0, tp = 9, sz = 8, rt = 16)]
        public DecimalDesc str_log_date;
        public static DecimalDesc LogDateDesc;
        [SynLoad(of = 16, tp = 22, sz = 4, rt = 16)]
        public IntegerDesc str_number_of_active_domains;
        public static IntegerDesc NumberOfActiveDomainsDesc;
        [SynLoad(of = 72, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_total_calls;
        public static IntegerDesc TotalCallsDesc;
        [SynLoad(of = 122, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_bytes_sent;
        public static IntegerDesc BytesSentDesc;
        [SynLoad(of = 40, tp = 23, sz = 8, rt = 16)]
        public IntegerDesc str_number_select_calls;
        public static IntegerDesc NumberSelectCallsDesc;
        [SynLoad(of = 90, tp = 24, sz = 10, pr = 6, rt = 16)]
        public ImpliedDecimalDesc str_max_response_time;
        public static ImpliedDecimalDesc MaxResponseTimeDesc;
        /// <summary>
        /// Remains IntPtr.Zero until InitDescr runs, so an instance from the parameterless
        /// constructor cannot be used with InitRecord or Assign yet.
        /// </summary>
        private System.IntPtr dataPointer = default(System.IntPtr);
        [System.Runtime.CompilerServices.SpecialName()]
        public static void InitStatics()
        {
        }
        /// <summary>
        /// Leaves every descriptor null. FromPointer relies on this constructor and then binds
        /// them.
        /// </summary>
        public PulseStats()
            : base()
        {
        }
        public PulseStats(ref PulseRecord ptr)
            : base()
        {
            System.IntPtr mappedAddress;
            mappedAddress = SysUtil2.MakePtr(ref ptr);
            InitDescr(mappedAddress, 0);
            // Runs over the full 130 bytes starting at offset 0, after InitDescr has set
            // dataPointer.
            InitRecord(0, 130, 3);
            return ;
        }
        /// <summary>
        /// Unlike the ref constructor, it skips InitRecord, so nothing here rewrites the record's
        /// bytes.
        /// </summary>
        public static PulseStats FromPointer(ref PulseRecord ptr)
        {
            System.IntPtr mappedAddress;
            PulseStats retVal;
            retVal = new PulseStats();
            mappedAddress = SysUtil2.MakePtr(ref ptr);
            retVal.InitDescr(mappedAddress, 0);
            return retVal;
        }
        /// <summary>
        /// Adds offs to each field's fixed offset. For example, with offs 200 the bytes-sent
        /// descriptor starts 322 bytes past ptr. dataPointer is set to ptr plus offs, so later
        /// InitRecord positions are relative to the record's start.
        /// </summary>
        public unsafe void InitDescr(System.IntPtr ptr, int offs)
        {
            RecordDesc = new AlphaDesc(ptr, offs, 130);
            str_client_server_timeouts = new IntegerDesc(ptr, 110 + offs, 4);
            str_number_of_log_files = new IntegerDesc(ptr, 28 + offs, 4);
            str_number_update_calls = new IntegerDesc(ptr, 64 + offs, 8);
            str_number_delete_calls = new IntegerDesc(ptr, 48 + offs, 8);
            str_max_active_domains = new IntegerDesc(ptr, 20 + offs, 4);
            str_log_minute = new IntegerDesc(ptr, 10 + offs, 2);
            str_agv_response_time = new ImpliedDecimalDesc(ptr, 100 + offs, 10, 6);
            str_number_insert_calls = new IntegerDesc(ptr, 56 + offs, 8);
            str_bytes_recieved = new IntegerDesc(ptr, 114 + offs, 8);
            str_number_exec_calls = new IntegerDesc(ptr, 32 + offs, 8);
            str_domain_timeout = new IntegerDesc(ptr, 12 + offs, 4);
            str_min_response_time = new ImpliedDecimalDesc(ptr, 80 + offs, 10, 6);
            str_log_file_expire_days = new IntegerDesc(ptr, 24 + offs, 4);
            str_log_hour = new IntegerDesc(ptr, 8 + offs, 2);
            str_log_date = new DecimalDesc(ptr, 0 + offs, 8);
            str_number_of_active_domains = new IntegerDesc(ptr, 16 + offs, 4);
            str_total_calls = new IntegerDesc(ptr, 72 + offs, 8);
            str_bytes_sent = new IntegerDesc(ptr, 122 + offs, 8);
            str_number_select_calls = new IntegerDesc(ptr, 40 + offs, 8);
            str_max_response_time = new ImpliedDecimalDesc(ptr, 90 + offs, 10, 6);
            dataPointer = (System.IntPtr)((byte*)ptr + offs);
            return ;
        }
        /// <summary>
        /// Re-runs InitRecord on the whole record. InitDescr must already have run.
        /// </summary>
        public void InitApply()
        {
            InitRecord(0, 130, 3);
            return ;
        }
        /// <summary>
        /// Builds offset-only descriptors with the same offsets and sizes as InitDescr, with no
        /// address attached.
        /// </summary>
        static PulseStats()
        {
            RelativeRecordDesc = AlphaDesc.CreateRelative(0, 130);
            ClientServerTimeoutsDesc = IntegerDesc.CreateRelative(110, 4);
            NumberOfLogFilesDesc = IntegerDesc.CreateRelative(28, 4);
            NumberUpdateCallsDesc = IntegerDesc.CreateRelative(64, 8);
            NumberDeleteCallsDesc = IntegerDesc.CreateRelative(48, 8);
            MaxActiveDomainsDesc = IntegerDesc.CreateRelative(20, 4);
            LogMinuteDesc = IntegerDesc.CreateRelative(10, 2);
            AgvResponseTimeDesc = ImpliedDecimalDesc.CreateRelative(100, 10, 6);
            NumberInsertCallsDesc = IntegerDesc.CreateRelative(56, 8);
            BytesReceivedDesc = IntegerDesc.CreateRelative(114, 8);
            NumberExecCallsDesc = IntegerDesc.CreateRelative(32, 8);
            DomainTimeoutDesc = IntegerDesc.CreateRelative(12, 4);
            MinResponseTimeDesc = ImpliedDecimalDesc.CreateRelative(80, 10, 6);
            LogFileExpireDaysDesc = IntegerDesc.CreateRelative(24, 4);
            LogHourDesc = IntegerDesc.CreateRelative(8, 2);
            LogDateDesc = DecimalDesc.CreateRelative(0, 8);
            NumberOfActiveDomainsDesc = IntegerDesc.CreateRelative(16, 4);
            TotalCallsDesc = IntegerDesc.CreateRelative(72, 8);
            BytesSentDesc = IntegerDesc.CreateRelative(122, 8);
            NumberSelectCallsDesc = IntegerDesc.CreateRelative(40, 8);
            MaxResponseTimeDesc = ImpliedDecimalDesc.CreateRelative(90, 10, 6);
            return ;
        }
        public PulseStats Assign(PulseStats rhs)
        {
            // Copies one PulseRecord-sized value from rhs's memory into this instance's memory, so
            // both instances must already be bound. Returns this, so calls can be chained.
            SysUtil2.MakeRef<PulseRecord>(dataPointer) = SysUtil2.MakeRef<PulseRecord>(rhs.dataPointer);
            return this;
        }
        public unsafe void InitRecord(int pos, int len, int flg)
        {
            // pos is both added to dataPointer and passed on to init with Defaults and len. For
            // example, pos 8 and len 4 start at the log hour field.
            SysRoutines.init((System.IntPtr)((byte*)dataPointer + pos), SysUtil2.MakePtr(ref Defaults), pos, len);
            return ;
        }
    }
}
