namespace Symphony.Harmony.Core {
    using System.Runtime.InteropServices;

    public partial class SelectLockManager {
        /// <summary>
        /// Answer given when the lock retries run out: true reads the record without a lock, false fails the read
        /// </summary>
        public bool lockResponse;

        [StructLayout(LayoutKind.Explicit, Size = 12)]
        public struct LockRecordBuffer {
        }

        [StructLayout(LayoutKind.Explicit, Size = 12)]
        private struct LockRecordTemplate {
        }

        [StructLayout(LayoutKind.Explicit, Size = 108)]
        private struct LogBufferTemplate {
        }

        [StructLayout(LayoutKind.Explicit, Size = 108)]
        private struct StatusLogBufferTemplate {
        }

        /// <summary>
        /// I12 is 12 bytes: the three 4-byte integers of LockRecord at offsets 0, 4 and 8.
        /// </summary>
        private static LockRecordTemplate LockRecordDefaults = RecordImage.Create<LockRecordTemplate>("I12");
        /// <summary>
        /// A100 I8 is 100 bytes for the translated value plus 8 for length at offset 100 and status
        /// at offset 104, 108 in all.
        /// </summary>
        private static LogBufferTemplate LogBufferDefaults = RecordImage.Create<LogBufferTemplate>("A100 I8");
        private static StatusLogBufferTemplate StatusLogBufferDefaults = RecordImage.Create<StatusLogBufferTemplate>("A100 I8");
    }
}
