/*
 * Lays out an 804-byte table structure explicitly, mapping only the Boolean flag at offset 400,
 * which Table_DataREST.Restable reads.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRTable", md = 0x80, sz = 804)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRTable")]
    [StructLayout(LayoutKind.Explicit, Size = 804)]
    public struct TableStructure
    {
        [FieldOffset(400)]
        public Boolean str_restable;
    }
}
