/*
 * Keeps a Synergy Select lock conflict from failing at once by pausing and retrying up to a limit.
 * Each instance allocates a 16-byte unmanaged block and wraps it with LockRecordHolder. The block
 * holds the channel number, a lock counter and a cached retry limit, each read through an
 * IntegerDesc at a fixed offset. onLock pauses, bumps the counter and compares it with maxRetry.
 * maxRetry reads its limit from a logical through s_getlog and caches it. Past the limit,
 * lockResponse decides between rewriting lockQualifier and returning true, or returning false, and
 * the finalizer frees the block.
 */
namespace Symphony.Harmony.Core {
    using System;
    using System.Runtime.InteropServices;
    using Synergex.SynergyDE;
    using Synergex.SynergyDE.Select;
    using _NS_SymphonyHarmony;

    /// <summary>
    /// Core manager class to intercept select record locking
    /// </summary>
    public partial class SelectLockManager : Event {
        #region Fields

        /// <summary>
        /// Cleared by initObject, so the delete-mode constructor must assign it after that call or
        /// the flag would be lost.
        /// </summary>
        bool mDoingDeleteOperation;
        /// <summary>
        /// Address of the 16-byte unmanaged block made by initsym_SelectLockManager, released by
        /// the finalizer with the same size.
        /// </summary>
        public nint nativeBuffer;
        /// <summary>
        /// Typed view over nativeBuffer whose Record fields read and write the unmanaged bytes
        /// directly, so it is usable only while nativeBuffer is allocated.
        /// </summary>
        public LockRecordHolder lockHolder;
        #endregion

        #region Constructors.

        /// <summary>
        /// Select lock manager constructor
        /// </summary>
        public SelectLockManager() {
            // A new instance starts with nativeBuffer at zero, so the block is allocated and
            // wrapped before initObject writes through lockHolder, which would otherwise still be
            // null.
            if((nativeBuffer == 0)) {
                initsym_SelectLockManager();
                lockHolder = new LockRecordHolder(ref SysUtil2.MakeRef<NativeLockBuffer>(nativeBuffer));
            }
            // Without a channel argument, the channel slot gets the same literal that initObject
            // writes into the counter.
            this.initObject(Literals.IntegerLiteral91);
        }

        public SelectLockManager([In] [SynLoadAttribute(tp = 22, sz = 4)] IntegerDesc channelNumber) {
            if((nativeBuffer == 0)) {
                initsym_SelectLockManager();
                lockHolder = new LockRecordHolder(ref SysUtil2.MakeRef<NativeLockBuffer>(nativeBuffer));
            }
            this.initObject(channelNumber);
        }

        public SelectLockManager([In] [SynLoadAttribute(tp = 22, sz = 4)] IntegerDesc channelNumber, [In] bool deleteMode) {
            if((nativeBuffer == 0)) {
                initsym_SelectLockManager();
                lockHolder = new LockRecordHolder(ref SysUtil2.MakeRef<NativeLockBuffer>(nativeBuffer));
            }
            this.initObject(channelNumber);
            mDoingDeleteOperation = deleteMode;
        }
        #endregion

        #region Public methods.

        /// <summary>
        /// Initialize the channel number and the lock counter
        /// </summary>
        /// <param name="channelNumber"></param>
        private void initObject([In] [SynLoadAttribute(tp = 22, sz = 4)] IntegerDesc channelNumber) {
            // Channel goes to offset 0 and counter to offset 4; the limit at offset 8 keeps the
            // value InitRange gave it.
            lockHolder.Record.mChannelNumber.Store(channelNumber);
            lockHolder.Record.mLockedCount.Store(Literals.IntegerLiteral91);
            mDoingDeleteOperation = false;
        }        

        public override bool onLock([In] [Out] [SynLoadAttribute(tp = 32)] NumericParam lockQualifier, [In] [Out] [SynLoadAttribute(tp = 32)] NumericParam waitValue, [In] [SynLoadAttribute(tp = 1)] AlphaDesc recordArea, [In] [SynLoadAttribute(tp = 1)] AlphaDesc rfaValue)
        {
            bool retValue = true;

            LockResultBlock result = default(LockResultBlock);
            result.Response.response = true;

            // Every call pauses before counting, so repeated conflicts are spaced out and the
            // total wait grows with each retry.
            SysRoutines.Sleep(Literals.ImpliedDecimalLiteral92);
            // The counter sits in the native block and is reset by initObject, so it accumulates
            // across onLock calls on this instance. Example: with the counter at 3 and maxRetry at
            // 3, this raises it to 4 and the next test takes the over-limit branch.
            lockHolder.Record.mLockedCount++;

            if(lockHolder.Record.mLockedCount > maxRetry) {
                // When lockResponse is true, the key is traced, lockQualifier is rewritten and the
                // result stays true. Otherwise the key is traced with other text and false is
                // returned. Within the limit, true is returned unchanged.
                if(this.lockResponse == retValue) {
                    // f_keyval pulls the key from recordArea for the stored channel, so the trace
                    // names the record that stayed locked.
                    Tracing.TraceInstance.Write((Literals.AlphaLiteral93 + SysRoutines.f_keyval(lockHolder.Record.mChannelNumber.ToNumericParam(), recordArea, Literals.IntegerLiteral91, VariantDesc.notPassedAlpha)).ToString());
                    lockQualifier.Store(Literals.IntegerLiteral91);
                } else {
                    Tracing.TraceInstance.Write((Literals.AlphaLiteral94 + SysRoutines.f_keyval(lockHolder.Record.mChannelNumber.ToNumericParam(), recordArea, Literals.IntegerLiteral91, VariantDesc.notPassedAlpha)).ToString());
                    result.Response.response = false;
                }
            }

            return result.Response.response;
        }        

        [SynLoadAttribute(tp = 22)]
        private IntegerDesc maxRetry {[SynLoadAttribute(tp = 22)] get {
            // LogBufferHolder points its AlphaDesc at bytes 0-99 and its IntegerDesc at bytes
            // 100-103 of this stack block, so the length s_getlog writes is seen here as
            // logBlock.Log.logLength.
            LogResultBlock logBlock = default(LogResultBlock);
            LogBufferHolder logHolder = new LogBufferHolder(ref logBlock);

            // The lookup runs while the cached slot still holds its initial literal, so a value
            // once stored is reused. A lookup that leaves the literal in place is repeated on
            // every access.
            if(lockHolder.Record.mmaxRetyr == Literals.IntegerLiteral91) {            
                SysRoutines.s_getlog(Literals.AlphaLiteral95, logHolder.Log.logValue, logHolder.Log.logLength);

                try {
                    // A zero length leaves the cached value as it was.
                    if(logBlock.Log.logLength != 0) {
                        // Storing the alpha text into an integer descriptor converts it, and text
                        // that cannot convert throws into the handler below.
                        lockHolder.Record.mmaxRetyr.Store(logHolder.Log.logValue);
                    }
                }
                catch(Exception e) {
                    // A failed conversion puts the initial literal back, so the next access tries
                    // the logical again.
                    lockHolder.Record.mmaxRetyr.Store(Literals.IntegerLiteral91);
                }
            }

            return (IntegerDesc)lockHolder.Record.mmaxRetyr.ValueCopy();
        }
        }
        #endregion

        #region Class structure
        /// <summary>
        /// Zero-fills the new block by assigning a default NativeLockBuffer through a ref over the
        /// raw address, before LockRecord copies its template into the first 12 bytes.
        /// </summary>
        private void initsym_SelectLockManager() {
            nativeBuffer = SysRoutines.malloc2(16);
            SysUtil2.MakeRef<NativeLockBuffer>(nativeBuffer) = default(NativeLockBuffer);
        }

        /// <summary>
        /// lockHolder's descriptors point into this block and must not be used once it is freed.
        /// </summary>
        ~SelectLockManager() {
            SysRoutines.free2(nativeBuffer, 16);
        }

        [SynRecordAttribute(md = -2147483648, sz = 12, of = 0, df = 262160, nm = "Symphony.Harmony.Core.SelectLockManager.#1")]
        public sealed partial class LockRecord {
            [SynLoadAttribute(rt = 16, tp = 22, sz = 4, of = 4, ac = 1)]
            public IntegerDesc mLockedCount;

            [SynLoadAttribute(rt = 16, tp = 22, sz = 4, of = 8, ac = 1)]
            public IntegerDesc mmaxRetyr;

            [SynLoadAttribute(rt = 16, tp = 22, sz = 4, of = 0, ac = 1)]
            public IntegerDesc mChannelNumber;

            private nint recordPointer;

            [global::System.Runtime.CompilerServices.SpecialName]
            public static void InitializeTemplate() {
            }

            /// <summary>
            /// Builds three 4-byte integer views over one address, with the channel at 0, the
            /// counter at 4 and the limit at 8, then fills all 12 bytes from the record template.
            /// </summary>
            public LockRecord(ref LockRecordBuffer ptr) {
                nint address = SysUtil2.MakePtr<LockRecordBuffer>(ref ptr);
                mLockedCount = new IntegerDesc(address, 4, 4);
                mmaxRetyr = new IntegerDesc(address, 8, 4);
                mChannelNumber = new IntegerDesc(address, 0, 4);
                recordPointer = address;
                InitRange(0, 12, 3);
            }
            /// <summary>
            /// Copies len bytes from the template defaults at pos into the record at the same
            /// offset.
            /// </summary>
            public unsafe void InitRange(int pos, int len, int flg) => SysRoutines.init((nint)((byte*)recordPointer + pos), SysUtil2.MakePtr<LockRecordTemplate>(ref LockRecordDefaults), pos, len);
        }

        public sealed class LockRecordHolder {
            public LockRecord Record;

            public LockRecordHolder(ref NativeLockBuffer buffer) => Record = new LockRecord(ref buffer.Buffer);
        }

        private sealed class LogBufferHolder {
            public LogBuffer Log;

            public LogBufferHolder(ref LogResultBlock block) => Log = new LogBuffer(ref block.Log);
        }

        private sealed partial class LogBuffer {
            public AlphaDesc logValue;
            public IntegerDesc logLength;
            private nint bufferPointer;

            [global::System.Runtime.CompilerServices.SpecialName]
            public static void InitializeTemplate() {
            }

            /// <summary>
            /// Maps 108 bytes as a 100-byte alpha value followed by a 4-byte length at offset 100,
            /// then fills all 108 bytes from the template.
            /// </summary>
            public LogBuffer(ref LogBufferData ptr) {
                nint address = SysUtil2.MakePtr<LogBufferData>(ref ptr);
                logValue = new AlphaDesc(address, 0, 100);
                logLength = new IntegerDesc(address, 100, 4);
                bufferPointer = address;
                InitRange(0, 108, 3);
            }
            public unsafe void InitRange(int pos, int len, int flg) => SysRoutines.init((nint)((byte*)bufferPointer + pos), SysUtil2.MakePtr<LogBufferTemplate>(ref LogBufferDefaults), pos, len);
        }

        private sealed class StatusLogBufferHolder {
            public StatusLogBuffer Log;

            public StatusLogBufferHolder(ref StatusLogResultBlock block) => Log = new StatusLogBuffer(ref block.Log);
        }

        private sealed partial class StatusLogBuffer {
            public AlphaDesc logValue;
            public IntegerDesc logLength;
            private nint bufferPointer;

            [global::System.Runtime.CompilerServices.SpecialName]
            public static void InitializeTemplate() {
            }

            /// <summary>
            /// Same mapping as LogBuffer, laid over a StatusLogBufferData.
            /// </summary>
            public StatusLogBuffer(ref StatusLogBufferData ptr) {
                nint address = SysUtil2.MakePtr<StatusLogBufferData>(ref ptr);
                logValue = new AlphaDesc(address, 0, 100);
                logLength = new IntegerDesc(address, 100, 4);
                bufferPointer = address;
                InitRange(0, 108, 3);
            }
            public unsafe void InitRange(int pos, int len, int flg) => SysRoutines.init((nint)((byte*)bufferPointer + pos), SysUtil2.MakePtr<StatusLogBufferTemplate>(ref StatusLogBufferDefaults), pos, len);
        }

        /// <summary>
        /// Four bytes with the flag at offset 0, whose value onLock returns.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=4)]
        private struct LockResponse {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public bool response;
        }

        /// <summary>
        /// Bytes 0-99 hold the value text the buffer class maps. Only the explicit size reserves
        /// them, since no field covers them.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=108)]
        private struct StatusLogBufferData {
            [global::System.Runtime.InteropServices.FieldOffset(100)]
            public int logLength;
            [global::System.Runtime.InteropServices.FieldOffset(104)]
            public int logStatus;
        }

        /// <summary>
        /// Bytes 0-99 are reserved the same way for the text that LogBuffer maps as logValue.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=108)]
        private struct LogBufferData {
            [global::System.Runtime.InteropServices.FieldOffset(100)]
            public int logLength;
            [global::System.Runtime.InteropServices.FieldOffset(104)]
            public int logStatus;
        }

        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=8)]
        private struct LockResultBlock {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public LockResponse Response;
        }

        /// <summary>
        /// Sixteen bytes, matching the sizes given to malloc2 and free2, so the 12-byte LockRecord
        /// fits at offset 0.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=16)]
        public struct NativeLockBuffer {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public LockRecordBuffer Buffer;
        }

        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=112)]
        private struct StatusLogResultBlock {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public StatusLogBufferData Log;
        }

        /// <summary>
        /// Stack block for the maxRetry lookup, with the 108-byte log data at offset 0.
        /// </summary>
        [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Explicit, Size=112)]
        private struct LogResultBlock {
            [global::System.Runtime.InteropServices.FieldOffset(0)]
            public LogBufferData Log;
        }
        #endregion
    }
}
