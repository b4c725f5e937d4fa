/*
 * Maps named, typed fields onto a 3943-byte request record held in a MatrixStructure value. The
 * fields cover the call type, method name, logging paths, error details, timing, byte counts and
 * select query. The constructor takes the caller's struct by reference and turns it into an
 * address. It builds an alpha, decimal, integer or implied-decimal descriptor at a fixed offset
 * from that address for each field. It then resets the whole record from the static Defaults
 * image. Each SynLoad attribute repeats the offset and size that the constructor passes, so both
 * must change together.
 */
using System;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    /// <summary>
    /// Field view of the STRMatrix structure (call, logging, error and select details of a request)
    /// </summary>
    [SynStruct(md = 128, sz = 3943, nm = "Symphony.Harmony.Model.STRMatrix")]
    public sealed class MatrixStructureView : IStructWrapper<MatrixStructureView>
    {
        /// <summary>
        /// Alpha view of all 3943 bytes starting at offset 0, so it overlaps every other field.
        /// </summary>
        public AlphaDesc Descriptor;
        [SynLoad(rt = 16, tp = 9, sz = 2, of = 0)]
        public DecimalDesc STRCALL_TYPE;
        [SynLoad(rt = 16, tp = 1, sz = 255, of = 2)]
        public AlphaDesc STRMETHOD_NAME;
        [SynLoad(rt = 16, tp = 1, sz = 255, of = 257)]
        public AlphaDesc STRLOGGING_FOLDER;
        [SynLoad(rt = 16, tp = 1, sz = 255, of = 512)]
        public AlphaDesc STRLOGGING_FULL_FILE_SPEC;
        [SynLoad(rt = 16, tp = 1, sz = 255, of = 767)]
        public AlphaDesc STRSELECT_LOGGING_FILE_SPEC;
        [SynLoad(rt = 16, tp = 1, sz = 50, of = 1026)]
        public AlphaDesc STRERROR_MNEMONIC;
        [SynLoad(rt = 16, tp = 1, sz = 1024, of = 1076)]
        public AlphaDesc STRERROR_TEXT;
        [SynLoad(rt = 16, tp = 22, sz = 4, of = 2100)]
        public IntegerDesc STRERROR_HTTP_CODE;
        [SynLoad(rt = 16, tp = 1, sz = 500, of = 2104)]
        public AlphaDesc STRERROR_HTTP_INFO;
        [SynLoad(rt = 16, tp = 9, sz = 5, of = 2604)]
        public DecimalDesc STRSESSION_TIMEOUT;
        /// <summary>
        /// Ten digits of which the last three are implied decimals (pr = 3).
        /// </summary>
        [SynLoad(rt = 16, tp = 24, sz = 10, pr = 3, of = 2609)]
        public ImpliedDecimalDesc STREXECUTION_TIME;
        [SynLoad(rt = 16, tp = 23, sz = 8, of = 2619)]
        public IntegerDesc STRBYTES_RECEIVED;
        [SynLoad(rt = 16, tp = 23, sz = 8, of = 2627)]
        public IntegerDesc STRBYTES_SENT;
        [SynLoad(rt = 16, tp = 22, sz = 4, of = 2635)]
        public IntegerDesc STRSELECT_OPTIMIZED;
        [SynLoad(rt = 16, tp = 22, sz = 4, of = 2639)]
        public IntegerDesc STRSELECT_ORDER_BY;
        [SynLoad(rt = 16, tp = 1, sz = 1300, of = 2643)]
        public AlphaDesc STRSELECT_QUERY_STRING;
        private IntPtr mPointer;

        /// <summary>
        /// Runs total 3943 bytes and line up with the fields: D2 is the call type, and A1020 spans
        /// the four 255-byte text fields at 2–1021. I4 zeroes bytes 1022–1025, which no descriptor
        /// covers. D15 sets the session timeout (5) and execution time (10) to '0' digits, and I24
        /// zeroes the four integers at 2619–2642.
        /// </summary>
        private static MatrixStructure Defaults = RecordImage.Create<MatrixStructure>("D2 A1020 I4 A1074 I4 A500 D15 I24 A1300");

        public MatrixStructureView(ref MatrixStructure ptr)
        {
            // Every descriptor below is built over this address, so reads and writes through them
            // go to the memory of the struct passed in.
            mPointer = SysUtil2.MakePtr<MatrixStructure>(ref ptr);
            Descriptor = new AlphaDesc(mPointer, 0, 3943);
            STRCALL_TYPE = new DecimalDesc(mPointer, 0, 2);
            STRMETHOD_NAME = new AlphaDesc(mPointer, 2, 255);
            STRLOGGING_FOLDER = new AlphaDesc(mPointer, 257, 255);
            STRLOGGING_FULL_FILE_SPEC = new AlphaDesc(mPointer, 512, 255);
            STRSELECT_LOGGING_FILE_SPEC = new AlphaDesc(mPointer, 767, 255);
            STRERROR_MNEMONIC = new AlphaDesc(mPointer, 1026, 50);
            STRERROR_TEXT = new AlphaDesc(mPointer, 1076, 1024);
            STRERROR_HTTP_CODE = new IntegerDesc(mPointer, 2100, 4);
            STRERROR_HTTP_INFO = new AlphaDesc(mPointer, 2104, 500);
            STRSESSION_TIMEOUT = new DecimalDesc(mPointer, 2604, 5);
            STREXECUTION_TIME = new ImpliedDecimalDesc(mPointer, 2609, 10, 3);
            STRBYTES_RECEIVED = new IntegerDesc(mPointer, 2619, 8);
            STRBYTES_SENT = new IntegerDesc(mPointer, 2627, 8);
            STRSELECT_OPTIMIZED = new IntegerDesc(mPointer, 2635, 4);
            STRSELECT_ORDER_BY = new IntegerDesc(mPointer, 2639, 4);
            STRSELECT_QUERY_STRING = new AlphaDesc(mPointer, 2643, 1300);
            // Resets the full record, offset 0 for 3943 bytes, to blanks, '0' digits and zero
            // bytes from Defaults.
            InitializeFields(0, 3943, 3);
        }

        public unsafe void InitializeFields(int pos, int len, int flg)
        {
            // The destination is advanced by pos bytes, and the Defaults image is passed along
            // with pos and len. The constructor uses pos 0 and len 3943 to cover the whole record.
            SysRoutines.init((IntPtr)((byte*)mPointer + pos), SysUtil2.MakePtr<MatrixStructure>(ref Defaults), pos, len);
        }
    }
}
