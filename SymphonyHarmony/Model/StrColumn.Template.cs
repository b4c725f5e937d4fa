/*
 * Default image for StrColumn: 200 blank bytes followed by a 4-byte zero integer, 204 bytes in
 * all, matching DefaultImage's size.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
    public sealed partial class StrColumn
    {
        [StructLayout( LayoutKind.Explicit, Size = 204 )]
        private struct DefaultImage
        {
        }

        private static DefaultImage Defaults = RecordImage.Create<DefaultImage>( "A200 I4" );
    }
}
