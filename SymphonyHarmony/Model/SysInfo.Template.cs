using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    public sealed partial class SysInfo
    {
        [StructLayout(LayoutKind.Explicit, Size = 52)]
        private struct SysInfoHandle
        {
        }

        private static SysInfoHandle bcg = RecordImage.Create<SysInfoHandle>("A40 I12");
    }
}
