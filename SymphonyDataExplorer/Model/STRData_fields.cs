/*
 * Describes the 36-byte record behind a field-picker entry, a 32-byte alpha followed by a 4-byte
 * integer. Initial images for it come from RecordImage.Create with the layout string "A32 I4".
 */
using System;
using System.Runtime.InteropServices;
using Symphony.Harmony;
using Synergex.SynergyDE;

namespace SymphonyDataExplorer.Model
{
    [SynStruct(nm = "SymphonyDataExplorer.Model.STRData_fields", md = 0x80, sz = 36)]
    [SynLoad(tp = 44, tn = "SymphonyDataExplorer.Model.STRData_fields")]
    [StructLayout(LayoutKind.Explicit, Size = 36)]
    public struct DataFieldsRaw
    {
        /// <summary>
        /// Offset 32 is right after the 32-byte alpha. select_data overlays the start of the I4
        /// slot.
        /// </summary>
        [FieldOffset(32)]
        public Boolean select_data;
    }

    [StructLayout(LayoutKind.Explicit, Size = 36)]
    public struct FieldInitializer
    {
    }

    public sealed partial class DataFieldsRecord
    {
        /// <summary>
        /// A32 plus I4 gives 32 + 4 = 36 bytes, matching the struct size.
        /// </summary>
        public static FieldInitializer InitialValues = RecordImage.Create<FieldInitializer>("A32 I4");
    }

    public partial class Data_fields_Data
    {
        [StructLayout(LayoutKind.Explicit, Size = 36)]
        public struct RecordInitializer
        {
        }

        public sealed partial class DataFieldsMainRecord
        {
            /// <summary>
            /// Uses the same layout string as DataFieldsRecord, so both initial images are built
            /// alike.
            /// </summary>
            public static RecordInitializer InitialValues = RecordImage.Create<RecordInitializer>("A32 I4");
        }
    }
}
