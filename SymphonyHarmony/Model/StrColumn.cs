/*
 * Gives field-level access to a 204-byte column record held in a ColumnStructure. The descriptors
 * map str_name to bytes 0–99 and str_type to bytes 100–199; RecordDesc covers all 204 bytes.
 * InitDescr points every descriptor and mPointer into the same memory. InitDescr must run before
 * InitRecord or Assign, because both of those work through mPointer.
 */
using System;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct( md = 128, sz = 204, nm = "Symphony.Harmony.Model.STRColumn" )]
    public sealed partial class StrColumn : IStructWrapper<StrColumn>
    {
        public AlphaDesc RecordDesc;
        public static AlphaDesc RecordRelative;

        [SynLoad( rt = 16, tp = 1, sz = 100, of = 100 )]
        public AlphaDesc str_type;
        public static AlphaDesc StrTypeRelative;

        [SynLoad( rt = 16, tp = 1, sz = 100, of = 0 )]
        public AlphaDesc str_name;
        public static AlphaDesc StrNameRelative;

        private IntPtr mPointer;

        static StrColumn()
        {
            RecordRelative = AlphaDesc.CreateRelative( 0, 204 );
            StrTypeRelative = AlphaDesc.CreateRelative( 100, 100 );
            StrNameRelative = AlphaDesc.CreateRelative( 0, 100 );
        }

        public StrColumn()
        {
        }

        /// <summary>
        /// Points the descriptors at the caller's struct, then resets all 204 bytes through
        /// InitRecord.
        /// </summary>
        public StrColumn( ref ColumnStructure ptr )
        {
            IntPtr lPointer = SysUtil2.MakePtr<ColumnStructure>( ref ptr );
            InitDescr( lPointer, 0 );
            InitRecord( 0, 204, 3 );
        }

        public static void ResetState()
        {
        }

        /// <summary>
        /// Unlike the ref constructor, it only points the descriptors at the struct, so the
        /// existing contents are kept.
        /// </summary>
        public static StrColumn FromPointer( ref ColumnStructure ptr )
        {
            StrColumn lColumn = new StrColumn();
            IntPtr lPointer = SysUtil2.MakePtr<ColumnStructure>( ref ptr );
            lColumn.InitDescr( lPointer, 0 );
            return lColumn;
        }

        /// <summary>
        /// offs shifts every view. For example, offs = 10 puts str_name at bytes 10–109 and
        /// str_type at 110–209 of ptr.
        /// </summary>
        public void InitDescr( IntPtr ptr, int offs )
        {
            RecordDesc = new AlphaDesc( ptr, offs, 204 );
            str_type = new AlphaDesc( ptr, 100 + offs, 100 );
            str_name = new AlphaDesc( ptr, 0 + offs, 100 );
            mPointer = IntPtr.Add( ptr, offs );
        }

        public void InitApply()
        {
            InitRecord( 0, 204, 3 );
        }

        public StrColumn Assign( StrColumn rhs )
        {
            // Copies the whole ColumnStructure value from rhs's memory into this one's; both
            // objects need InitDescr first.
            SysUtil2.MakeRef<ColumnStructure>( mPointer ) = SysUtil2.MakeRef<ColumnStructure>( rhs.mPointer );
            return this;
        }

        public void InitRecord( int pos, int len, int flg )
        {
            // The pos offset is added to mPointer, and pos and len are also passed through to
            // SysRoutines.init.
            SysRoutines.init( IntPtr.Add( mPointer, pos ), SysUtil2.MakePtr<DefaultImage>( ref Defaults ), pos, len );
        }
    }
}
