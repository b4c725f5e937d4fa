/*
 * Declares the 423-byte program options record and two initial images of it. Both are built from
 * the same layout string of three 30-byte alphas, an 8-digit decimal, a 255-byte alpha and a
 * 70-byte alpha.
 */
using System.Runtime.InteropServices;
using Symphony.Harmony;
using Synergex.SynergyDE;

namespace SymphonyDataExplorer.Model
{
    [SynStruct(nm = "SymphonyDataExplorer.Model.STRProgram_options", md = 0x80, sz = 423)]
    [SynLoad(tp = 44, tn = "SymphonyDataExplorer.Model.STRProgram_options")]
    [StructLayout(LayoutKind.Explicit, Size = 423)]
    public struct ProgramOptionsRaw
    {
    }

    [StructLayout(LayoutKind.Explicit, Size = 423)]
    public struct ProgramOptionsInitializer
    {
    }

    public sealed partial class ProgramOptionsRecord
    {
        /// <summary>
        /// 30 + 30 + 30 + 8 + 255 + 70 = 423 bytes, matching the struct size.
        /// </summary>
        public static ProgramOptionsInitializer InitialValues = RecordImage.Create<ProgramOptionsInitializer>("A30 A30 A30 D8 A255 A70");
    }

    public partial class Program_options_Data
    {
        [StructLayout(LayoutKind.Explicit, Size = 423)]
        public struct DefaultImage
        {
        }

        public sealed partial class RecordBuffer
        {
            /// <summary>
            /// Same layout string as ProgramOptionsRecord, so both images come out equal.
            /// </summary>
            public static DefaultImage sDefaultImage = Symphony.Harmony.RecordImage.Create<DefaultImage>("A30 A30 A30 D8 A255 A70");
        }
    }
}
