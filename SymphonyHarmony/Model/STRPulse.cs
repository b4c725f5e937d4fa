/*
 * Declares PulseRecord, an opaque 130-byte block with no C# fields. Its bytes are reached by
 * offset, as the 130-byte PulseStats default image shows.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRPulse", md = 0x80, sz = 130)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRPulse")]
    [StructLayout(LayoutKind.Explicit, Size = 130)]
    public struct PulseRecord
    {
    }
}
