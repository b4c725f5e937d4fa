/*
 * Lays out a 52-byte system information structure explicitly, mapping two Boolean flags: catalogue
 * exposure at offset 40 and authentication enabled at offset 44.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRSysinfo", md = 0x80, sz = 52)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRSysinfo")]
    [StructLayout(LayoutKind.Explicit, Size = 52)]
    public struct SysinfoStructure
    {
        [FieldOffset(40)]
        public Boolean str_catalogue_exposed;

        [FieldOffset(44)]
        public Boolean str_authentication_enabled;
    }
}
