/*
 * Wraps a ParameterStructure reached through a native pointer with alpha views over its bytes: one
 * spans all 204 bytes, the name covers bytes 0 to 99 and the type covers bytes 100 to 199. The
 * constructor builds these views first, then resets the whole record from a static defaults image
 * that is built once per type.
 */
using System;
using Synergex.SynergyDE;

namespace Symphony.Harmony.Model
{
    [SynStruct( md = 128, sz = 204, nm = "Symphony.Harmony.Model.STRParameter" )]
    public sealed class StrParameter : IStructWrapper<StrParameter>
    {
        public AlphaDesc parameter_s;

        [SynLoad( rt = 16, tp = 1, sz = 100, of = 100 )]
        public AlphaDesc str_type;

        [SynLoad( rt = 16, tp = 1, sz = 100, of = 0 )]
        public AlphaDesc str_name;

        private IntPtr mPointer;

        private static ParameterStructure Defaults = RecordImage.Create<ParameterStructure>( "A200 I4" );

        public StrParameter( ref ParameterStructure ptr )
        {
            mPointer = SysUtil2.MakePtr<ParameterStructure>( ref ptr );
            parameter_s = new AlphaDesc( mPointer, 0, 204 );
            str_type = new AlphaDesc( mPointer, 100, 100 );
            str_name = new AlphaDesc( mPointer, 0, 100 );
            InitRecord( 0, 204, 3 );
        }

        public StrParameter Assign( StrParameter rhs )
        {
            // Copies the entire structure from rhs's memory over this one's, so both wrappers hold
            // the same bytes but keep separate pointers; returns this for chaining.
            SysUtil2.MakeRef<ParameterStructure>( mPointer ) = SysUtil2.MakeRef<ParameterStructure>( rhs.mPointer );
            return this;
        }

        public void InitRecord( int pos, int len, int flg )
        {
            SysRoutines.init( IntPtr.Add( mPointer, pos ), SysUtil2.MakePtr<ParameterStructure>( ref Defaults ), pos, len );
        }
    }
}
