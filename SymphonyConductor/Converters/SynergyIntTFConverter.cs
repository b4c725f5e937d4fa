using System;
using System.Windows.Data;
using Synergex.SynergyDE;
using Symphony.Core;

#region HUGE_LITERALS
#pragma warning disable 0436, 0162
namespace _NS_SymphonyConductor
{
    using global::System;
    using global::Synergex.SynergyDE;
    // Normal Literal declarations
    internal sealed class _lits
    {
        public static DecimalDesc NullValueResult = 0;

        public static AlphaDesc ConvertBackResultText = "IntegerTF ConvertBack result : ";

        public static DecimalDesc oc = 0;
        public static IntegerDesc od = IntegerDesc.Cnvrt(0);
        public static AlphaDesc oe = "NTD";
        public static AlphaDesc of = "DateTime ConvertBack result : ";
        public static AlphaDesc ob = " ";
        public static DecimalDesc om = 1;
        public static AlphaDesc qz = " ";
        public static AlphaDesc ra = "Alpha ConvertBack result : ";
        public static AlphaDesc rb = "Y";
        public static AlphaDesc rc = "N";
        public static AlphaDesc rd = "AlphaYN ConvertBack result : ";
        public static DecimalDesc sa = 100;

        // ConvertJulianDateValue: type codes date to julian (qm) and julian to date (qq), then its constants
        public static DecimalDesc qm = 1;
        public static DecimalDesc qq = 2;
        public static DecimalDesc qn = 100;
        public static DecimalDesc qo = 1900;
        public static DecimalDesc qp = 50;
        public static DecimalDesc qt = 10000;
        public static DecimalDesc qs = 2415019;
        public static DecimalDesc qr = 2958466;
    }
}
#pragma warning restore 0436, 0162
#endregion

namespace Symphony.Conductor.Converters
{
    public class SynergyIntTFConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null) { return null; }
            if (value != null) { DebugView.Write("IntegerTF Convert Value : " + value.ToString()); }
            if (targetType != null) { DebugView.Write("IntegerTF Convert Target type : " + targetType.ToString()); }
            if (parameter != null) { DebugView.Write("DecimalTF Convert Parameter : " + parameter.ToString()); }
            bool retVal;

            short v1 = 0;
            try
            {
                v1 = System.Convert.ToInt16(value);
            }
            catch (Exception ex)
            {
                DebugView.Write("Value passed to converter (DTF) :" + value.ToString() + ": end value", true);
                DebugView.WriteException(ex);
            }
            if (v1 != 0)
                retVal = true;
            else
                retVal = false;

            DebugView.Write("IntegerTF Convert Parameter : " + retVal.ToString());

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null) { return (DecimalDesc)((VariantDesc)_NS_SymphonyConductor._lits.NullValueResult).ValueCopy(); }
            if (value != null) { DebugView.Write("IntegerTF ConvertBack Value : " + value.ToString()); }
            if (targetType != null) { DebugView.Write("IntegerTF ConvertBack Target type : " + targetType.ToString()); }
            if (parameter != null) { DebugView.Write("DecimalTF ConvertBack Parameter : " + parameter.ToString()); }
            sbyte retVal;

            retVal = 0;
            if (System.Convert.ToBoolean(value))
                retVal = 1;
            else
                retVal = 0;

            DebugView.Write(((VariantDesc)(_NS_SymphonyConductor._lits.ConvertBackResultText + SysRoutines.f_string(retVal))).ToString());

            return (IntegerDesc)((VariantDesc)IntegerDesc.Cnvrt(System.Convert.ToInt32(retVal))).ValueCopy();
        }
    }
}
