/*
 * Two-way WPF converter between a Synergy integer flag and a bool, preceded by a shared table of
 * Synergy literal values. Convert passes null through, turns any nonzero number into true, and
 * turns zero or input it cannot read as a 16-bit integer into false. ConvertBack turns true into
 * an IntegerDesc of 1 and false into 0, and turns null into a DecimalDesc zero from the literal
 * table. Both directions write their input and result to DebugView.
 */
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
    internal sealed class Literals
    {
        /// <summary>
        /// ConvertBack returns this when handed null, so a null from the target becomes a
        /// DecimalDesc rather than the IntegerDesc returned otherwise.
        /// </summary>
        public static DecimalDesc NullValueResult = 0;

        /// <summary>
        /// Prefix of the ConvertBack debug line; the 0 or 1 result is appended as text.
        /// </summary>
        public static AlphaDesc ConvertBackResultText = "IntegerTF ConvertBack result : ";

        public static DecimalDesc DecimalZero = 0;
        public static IntegerDesc IntegerZero = IntegerDesc.Cnvrt(0);
        public static AlphaDesc NoDefaultToToday = "NTD";
        public static AlphaDesc DateTimeConvertBackResultText = "DateTime ConvertBack result : ";
        public static AlphaDesc BlankAlpha = " ";
        public static DecimalDesc AllocateMemory = 1;
        public static AlphaDesc PadSpace = " ";
        public static AlphaDesc AlphaConvertBackResultText = "Alpha ConvertBack result : ";
        public static AlphaDesc YesText = "Y";
        public static AlphaDesc NoText = "N";
        public static AlphaDesc AlphaYNConvertBackResultText = "AlphaYN ConvertBack result : ";
        public static DecimalDesc MaxParseItems = 100;

        // ConvertJulianDateValue: type codes date to julian and julian to date, then its constants
        public static DecimalDesc DateToJulian = 1;
        public static DecimalDesc JulianToDate = 2;
        public static DecimalDesc Hundred = 100;
        public static DecimalDesc Year1900 = 1900;
        public static DecimalDesc CenturyCutoff = 50;
        public static DecimalDesc TenThousand = 10000;
        public static DecimalDesc JulianDayOffset = 2415019;
        public static DecimalDesc JulianDayLimit = 2958466;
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

            short flag = 0;
            try
            {
                // Convert.ToInt16 accepts numbers, numeric strings and booleans; out-of-range
                // values such as 40000 and non-numeric strings throw.
                flag = System.Convert.ToInt16(value);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and flag keeps its 0, so unreadable input is
                // shown as false.
                DebugView.Write("Value passed to converter (DTF) :" + value.ToString() + ": end value", true);
                DebugView.WriteException(ex);
            }
            // Any nonzero value is true: 1, -1 and 5 all map to true, and only 0 maps to false.
            if (flag != 0)
                retVal = true;
            else
                retVal = false;

            DebugView.Write("IntegerTF Convert Parameter : " + retVal.ToString());

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null) { return (DecimalDesc)_NS_SymphonyConductor.Literals.NullValueResult.ValueCopy(); }
            if (value != null) { DebugView.Write("IntegerTF ConvertBack Value : " + value.ToString()); }
            if (targetType != null) { DebugView.Write("IntegerTF ConvertBack Target type : " + targetType.ToString()); }
            if (parameter != null) { DebugView.Write("DecimalTF ConvertBack Parameter : " + parameter.ToString()); }
            sbyte retVal;

            retVal = 0;
            // Convert.ToBoolean takes a bool as is and the strings "True" or "False" in any case;
            // other strings throw out of ConvertBack.
            if (System.Convert.ToBoolean(value))
                retVal = 1;
            else
                retVal = 0;

            DebugView.Write((_NS_SymphonyConductor.Literals.ConvertBackResultText + SysRoutines.f_string(retVal)).ToString());

            // The sbyte is widened to Int32 for IntegerDesc.Cnvrt, so a checked box yields an
            // IntegerDesc holding 1.
            return (IntegerDesc)IntegerDesc.Cnvrt(System.Convert.ToInt32(retVal)).ValueCopy();
        }
    }
}
