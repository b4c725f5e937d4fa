/*
 * Default image for the 804-byte TableRecord: 400 blanks cover the name, assembly and
 * qualified-name fields at 0–399. Four zero bytes cover 400–403. A final 400 blanks cover the REST
 * table name and table spec at 404–803.
 */
using System.Runtime.InteropServices;

namespace Symphony.Harmony.Model
{
  public sealed partial class TableRecord
  {
    [StructLayout(LayoutKind.Explicit, Size = 804)]
    private struct TableBuffer
    {
    }

    private static TableBuffer Defaults = RecordImage.Create<TableBuffer>("A400 I4 A400");
  }
}
