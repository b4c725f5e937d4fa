/*
 * Response carrying one string; the field is a managed reference, so the struct has no fixed byte
 * size.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    [StructLayout( LayoutKind.Sequential )]
    public struct STRStringResponse
    {
        public string STRStringValue;
    }
}
