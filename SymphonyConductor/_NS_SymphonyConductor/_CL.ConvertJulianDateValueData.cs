/*
 * Holds the working storage for ConvertJulianDateValue: a 48-byte frame wrapping a 41-byte
 * explicit-layout stack of integer temporaries, a size byte and an 8-byte decimal date group, plus
 * classes that bind DecimalDesc views onto that raw memory. ConvertJulianDateValueScope builds a
 * ConvertJulianDateValueData over the caller's frame. That object takes the stack's address, fills
 * all 41 bytes from InitialStackFrame, and creates a DateGroup whose value, day, month and year
 * descriptors overlay the bytes at offset 32. Writes through these descriptors change the same
 * memory the routine reads as integer fields.
 */
namespace _NS_SymphonyConductor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Synergex.SynergyDE;

    public partial class _CL
    {
        private sealed class ConvertJulianDateValueScope
        {
            public _CL.ConvertJulianDateValueData data;

            /// <summary>
            /// The frame is passed by reference and its address is kept, so the scope is usable
            /// only while that frame variable lives; ConvertJulianDateValue keeps both as locals.
            /// </summary>
            public ConvertJulianDateValueScope(ref _CL.ConvertJulianDateValueFrame frame)
            {
                this.data = new _CL.ConvertJulianDateValueData(ref frame.stack);
            }
        }

        private sealed partial class ConvertJulianDateValueData
        {
            public _CL.ConvertJulianDateValueData.DateGroup dat;
            private IntPtr ptr;

            [SpecialName]
            public static void InitializeSchema()
            {
            }

            public ConvertJulianDateValueData(ref _CL.ConvertJulianDateValueStack ptr_)
            {
                // The data object and the DateGroup both take their addresses from the same ref
                // argument, so they describe one block of memory.
                IntPtr s = SysUtil2.MakePtr<_CL.ConvertJulianDateValueStack>(ref ptr_);
                this.dat = new _CL.ConvertJulianDateValueData.DateGroup(ref ptr_.dat);
                this.ptr = s;
                // Resets the whole 41-byte stack, from offset 0, using the InitialStackFrame
                // image.
                this.Init(0, 41, 3);
            }

            public unsafe void Init(int pos, int len, int flg)
            {
                SysRoutines.init((IntPtr)((byte*)this.ptr + pos), SysUtil2.MakePtr<_CL.ConvertJulianDateValueData.StackFrameImage>(ref _CL.ConvertJulianDateValueData.InitialStackFrame), pos, len);
            }

            [SynGroup(md = 64, sz = 8, of = 32, df = 2097152, nm = "ConvertJulianDateValue.#1.dat", tp = 9)]
            public sealed partial class DateGroup
            {
                public DecimalDesc value;
                public static DecimalDesc rel_value;

                [SynLoad(rt = 16, tp = 9, sz = 2, of = 32, nm = "ConvertJulianDateValue.#1.dat.day")]
                public DecimalDesc day;
                public static DecimalDesc rel_day;

                [SynLoad(rt = 16, tp = 9, sz = 2, of = 34, nm = "ConvertJulianDateValue.#1.dat.month")]
                public DecimalDesc month;
                public static DecimalDesc rel_month;

                [SynLoad(rt = 16, tp = 9, sz = 4, of = 36, nm = "ConvertJulianDateValue.#1.dat.year")]
                public DecimalDesc year;
                public static DecimalDesc rel_year;

                private IntPtr _base;

                [SpecialName]
                public static void InitializeSchema()
                {
                }

                public DateGroup()
                {
                }

                public DateGroup(ref _CL.ConvertJulianDateValueStack.DateGroupData ptr_)
                {
                    IntPtr s = SysUtil2.MakePtr<_CL.ConvertJulianDateValueStack.DateGroupData>(ref ptr_);
                    this.InitDescr(s, 0);
                }

                public unsafe void InitDescr(IntPtr ptr, int offs)
                {
                    // value spans all eight digits of the group, while day, month and year are the
                    // digit slices 1-2, 3-4 and 5-8, so an 8-digit value reads as day, month,
                    // year; for example value 15032024 gives day 15, month 3, year 2024.
                    this.value = new DecimalDesc(ptr, offs, 8);
                    this.day = new DecimalDesc(ptr, 0 + offs, 2);
                    this.month = new DecimalDesc(ptr, 2 + offs, 2);
                    this.year = new DecimalDesc(ptr, 4 + offs, 4);
                    this._base = (IntPtr)((byte*)ptr + offs);
                }

                public void InitApply()
                {
                    // Re-initialises all 8 bytes of the group from the InitialDateGroup image.
                    this.Init(0, 8, 3);
                }

                static DateGroup()
                {
                    // These relative descriptors hold offsets within the stack frame; day, month
                    // and year at 32, 34 and 36 match the offsets in their SynLoad attributes.
                    rel_value = DecimalDesc.CreateRelative(0, 8);
                    rel_day = DecimalDesc.CreateRelative(32, 2);
                    rel_month = DecimalDesc.CreateRelative(34, 2);
                    rel_year = DecimalDesc.CreateRelative(36, 4);
                }

                public _CL.ConvertJulianDateValueData.DateGroup Assign(_CL.ConvertJulianDateValueData.DateGroup rhs)
                {
                    // Copies the 8 raw bytes of rhs's group into this group's memory in one struct
                    // assignment and returns this for chaining.
                    SysUtil2.MakeRef<_CL.ConvertJulianDateValueStack.DateGroupData>(this._base) = SysUtil2.MakeRef<_CL.ConvertJulianDateValueStack.DateGroupData>(rhs._base);
                    return this;
                }

                public unsafe void Init(int pos, int len, int flg)
                {
                    SysRoutines.init((IntPtr)((byte*)this._base + pos), SysUtil2.MakePtr<_CL.ConvertJulianDateValueData.DateGroup.DateGroupImage>(ref _CL.ConvertJulianDateValueData.DateGroup.InitialDateGroup), pos, len);
                }
            }
        }

        [StructLayout(LayoutKind.Explicit, Size = 41)]
        private partial struct ConvertJulianDateValueStack
        {
            /// <summary>
            /// The eight ints temp1, temp2, temp_month, temp_year, short_jd, i_day, i_month and
            /// i_year fill bytes 0-31, the date group fills 32-39, and size is the last byte, 40,
            /// giving Size 41.
            /// </summary>
            [FieldOffset(40)]
            public sbyte size;

            [FieldOffset(8)]
            public int temp_month;

            [FieldOffset(16)]
            public int short_jd;

            [FieldOffset(12)]
            public int temp_year;

            [FieldOffset(20)]
            public int i_day;

            [FieldOffset(0)]
            public int temp1;

            [FieldOffset(4)]
            public int temp2;

            [FieldOffset(24)]
            public int i_month;

            [FieldOffset(32)]
            public _CL.ConvertJulianDateValueStack.DateGroupData dat;

            [FieldOffset(28)]
            public int i_year;
        }

        /// <summary>
        /// The frame is 48 bytes with the 41-byte stack at offset 0.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 48)]
        private struct ConvertJulianDateValueFrame
        {
            [FieldOffset(0)]
            public _CL.ConvertJulianDateValueStack stack;
        }
    }
}
