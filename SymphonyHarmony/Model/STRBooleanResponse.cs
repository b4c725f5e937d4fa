using System.Runtime.InteropServices;
using Symphony.Conductor.Model;
using Newtonsoft.Json;
#if SYNERGYDOTNET
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
#endif
using System.Xml.XPath;
using System.Xml.Serialization;
using Symphony.Conductor;

namespace Symphony.Harmony.Model
{
    [StructLayout( LayoutKind.Sequential, Size = 4 )]
    public struct STRBooleanResponse
    {
        public bool STRBooleanValue;
    }
}
