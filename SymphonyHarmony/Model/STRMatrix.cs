/*
 * Lays out a 3943-byte matrix structure explicitly, mapping only the Boolean error flag at byte
 * offset 1022.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRMatrix", md = 0x80, sz = 3943)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRMatrix")]
    [StructLayout(LayoutKind.Explicit, Size = 3943)]
    public struct MatrixStructure
    {
        [FieldOffset(1022)]
        public Boolean STRERROR_OCCURED;
    }
}
