namespace _NS_SymphonyConductor
{
    using System.Runtime.InteropServices;

    public partial class _CL
    {
        private partial struct ConvertJulianDateValueStack
        {
            // The dat group: d8 value overlaid by day (d2), month (d2) and year (d4)
            [StructLayout(LayoutKind.Sequential, Size = 8)]
            public unsafe struct DateGroupData
            {
                /// <summary>
                /// The 8 bytes of storage behind value, day, month and year.
                /// </summary>
                public fixed byte data[8];
            }
        }

        private sealed partial class ConvertJulianDateValueData
        {
            // Initial image of the stack frame: integers zero, dat "00000000"
            [StructLayout(LayoutKind.Sequential, Size = 41)]
            public unsafe struct StackFrameImage
            {
                public fixed byte data[41];
            }

            /// <summary>
            /// Zero digits at 32 for 8 bytes cover exactly dat; the integer fields and size stay
            /// zero bytes.
            /// </summary>
            public static _CL.ConvertJulianDateValueData.StackFrameImage InitialStackFrame = image<StackFrameImage>(32, 8);

            // Initial image of the dat group
            public sealed partial class DateGroup
            {
                [StructLayout(LayoutKind.Sequential, Size = 8)]
                public unsafe struct DateGroupImage
                {
                    public fixed byte data[8];
                }

                /// <summary>
                /// All 8 bytes are '0', so InitApply resets value, day, month and year to zero.
                /// </summary>
                public static _CL.ConvertJulianDateValueData.DateGroup.DateGroupImage InitialDateGroup = image<DateGroupImage>(0, 8);
            }

            // An image of T with zero digits from pos for len bytes
            private static unsafe T image<T>(int pos, int len) where T : unmanaged
            {
                // Starts from default(T), so bytes outside pos to pos+len stay zero. pos + len
                // must not exceed the size of T, because nothing checks it.
                T result = default(T);
                byte* p = (byte*)&result;
                for (int i = pos; i < pos + len; i++)
                {
                    p[i] = (byte)'0';
                }
                return result;
            }
        }
    }
}
