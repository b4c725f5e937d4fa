/*
 * Lays out a 204-byte parameter structure explicitly, mapping only the Boolean returned flag at
 * byte offset 200.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRParameter", md = 0x80, sz = 204)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRParameter")]
    [StructLayout(LayoutKind.Explicit, Size = 204)]
    public struct ParameterStructure
    {
        [FieldOffset(200)]
        public Boolean str_isreturned;
    }
}
