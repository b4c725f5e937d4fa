/*
 * Declares RoutineBuffer, an opaque 800-byte block with no C# fields, the same size as
 * RoutineRecord's all-blank default image.
 */
using System;
using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct(nm = "Symphony.Harmony.Model.STRRoutine", md = 0x80, sz = 800)]
    [SynLoad(tp = 44, tn = "Symphony.Harmony.Model.STRRoutine")]
    [StructLayout(LayoutKind.Explicit, Size = 800)]
    public struct RoutineBuffer
    {
    }
}
