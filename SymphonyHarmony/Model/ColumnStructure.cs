/*
 * Lays out a 204-byte column structure explicitly, mapping only the Boolean read-only flag at byte
 * offset 200.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRColumn", md = 0x80, sz = 204)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRColumn")]
    [StructLayout(LayoutKind.Explicit, Size = 204)]
    public struct ColumnStructure
    {
        [FieldOffset(200)]
        public Boolean str_readonly;
    }
}
