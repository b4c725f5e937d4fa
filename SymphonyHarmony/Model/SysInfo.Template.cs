/*
 * Default image for the 52-byte SysInfo record: 40 blanks cover its three text fields at offsets
 * 0–39, then 12 zero bytes cover 40–51.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    public sealed partial class SysInfo
    {
        [StructLayout(LayoutKind.Explicit, Size = 52)]
        private struct DefaultImage
        {
        }

        private static DefaultImage Defaults = RecordImage.Create<DefaultImage>("A40 I12");
    }
}
