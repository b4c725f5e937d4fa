using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    public sealed partial class StrColumn
    {
        [StructLayout( LayoutKind.Explicit, Size = 204 )]
        private struct ge
        {
        }

        private static ge awu = RecordImage.Create<ge>( "A200 I4" );
    }
}
