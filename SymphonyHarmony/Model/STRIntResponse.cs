/*
 * Response carrying one 64-bit integer, laid out sequentially in exactly 8 bytes.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    [StructLayout( LayoutKind.Sequential, Size = 8 )]
    public struct STRIntResponse
    {
        public long STRIntValue;
    }
}
