/*
 * Declares the fixed-size blocks used by authentication and a default image for each nested buffer
 * class. In every image the layout runs add up to the size of the matching struct. The log and
 * pass fields use 255 blanks and one zero byte (256). The auth info fields use three blank text
 * runs, each followed by a 4-byte zero integer (748). The temp fields are 100 blanks.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Server
{
    public partial class Authentication
    {
        /// <summary>
        /// Public 256-byte block, the same size as the LogFields default image below.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 256)]
        public struct LogBlock
        {
        }

        [StructLayout(LayoutKind.Explicit, Size = 256)]
        public struct PassBlock
        {
        }

        [StructLayout(LayoutKind.Explicit, Size = 100)]
        private struct TempBlock
        {
        }

        public sealed partial class LogBuffer
        {
            [StructLayout(LayoutKind.Explicit, Size = 256)]
            private struct LogFields
            {
            }

            /// <summary>
            /// 255 blank text bytes, then the last byte set to zero.
            /// </summary>
            private static LogFields Defaults = RecordImage.Create<LogFields>("A255 I1");
        }

        public sealed partial class PassBuffer
        {
            [StructLayout(LayoutKind.Explicit, Size = 256)]
            private struct PassFields
            {
            }

            private static PassFields Defaults = RecordImage.Create<PassFields>("A255 I1");
        }

        private sealed partial class AuthInfoRecord
        {
            [StructLayout(LayoutKind.Explicit, Size = 748)]
            private struct AuthInfoFields
            {
            }

            /// <summary>
            /// 136 + 4 + 100 + 4 + 500 + 4 = 748 bytes, blanking text and zeroing integers in turn.
            /// </summary>
            private static AuthInfoFields Defaults = RecordImage.Create<AuthInfoFields>("A136 I4 A100 I4 A500 I4");
        }

        private sealed partial class TempBuffer
        {
            [StructLayout(LayoutKind.Explicit, Size = 100)]
            private struct TempFields
            {
            }

            private static TempFields Defaults = RecordImage.Create<TempFields>("A100");
        }
    }
}
