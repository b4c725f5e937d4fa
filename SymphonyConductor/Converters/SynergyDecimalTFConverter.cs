/*
 * Converts between a Synergy decimal flag and a WPF boolean in both directions. Convert logs its
 * inputs, reads the value as a 16-bit integer and returns true for any non-zero value. ConvertBack
 * turns a boolean back into a new decimal holding 1 or 0.
 */
namespace Symphony.Conductor.Converters
{
    using Symphony.Core;
    using Synergex.SynergyDE;
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Windows.Data;

    /// <summary>Class to convert a decimal (0/1) to a boolean</summary>
    public class SynergyDecimalTFConverter : IValueConverter
    {
        /// <summary>convert the value</summary>
        /// <param name="value">User value</param>
        /// <param name="targetType">Target type of conversion</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Converted value</returns>
        public object Convert(
            [In] object value,
            [In] Type targetType,
            [In] object parameter,
            [In] CultureInfo culture)
        {
            // A null source gives a null target, so the bound control shows no value instead of
            // false.
            if (value == null)
            {
                return null;
            }

            if (value != null) DebugView.Write("DecimalTF Convert Value : " + value.ToString());
            if (targetType != null) DebugView.Write("DecimalTF Convert Target type : " + targetType.ToString());
            if (parameter != null) DebugView.Write("DecimalTF Convert Parameter : " + parameter.ToString());

            // Starts at zero so that a value that fails to convert falls through to false.
            short flag = 0;
            try
            {
                // A value of "abc", or 40000 (too big for a short), throws here and is only
                // logged, so the result is false.
                flag = System.Convert.ToInt16(value);
            }
            catch (Exception ee)
            {
                DebugView.Write("Value passed to converter (DTF) :" + value.ToString() + ": end value", true);
                DebugView.WriteException(ee);
            }

            bool retVal;
            // Any non-zero number is true, so 5 and -1 both give true.
            if (flag != 0)
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            DebugView.Write("DecimalTF Convert Parameter : " + retVal);
            return (retVal);
        }

        /// <summary>Convert back</summary>
        /// <param name="value">User value</param>
        /// <param name="targetType">Target type of conversion</param>
        /// <param name="parameter">Converter parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Converted value</returns>
        public object ConvertBack(
            [In] object value,
            [In] Type targetType,
            [In] object parameter,
            [In] CultureInfo culture)
        {
            // A null target value is stored back as a copy of the shared zero literal, so the
            // literal itself is never handed out.
            if (value == null)
            {
                return ((DecimalDesc)_NS_SymphonyConductor.Literals.DecimalZero.ValueCopy());
            }

            if (value != null) DebugView.Write("DecimalTF ConvertBack Value : " + value.ToString());
            if (targetType != null) DebugView.Write("DecimalTF ConvertBack Target type : " + targetType.ToString());
            if (parameter != null) DebugView.Write("DecimalTF ConvertBack Parameter : " + parameter.ToString());

            // Starts from a new DecimalDesc on each call, so no state is shared between
            // conversions.
            DecimalDesc decVal = new DecimalDesc(0, 3);
            // Convert.ToBoolean takes a bool, a number where non-zero is true, or the strings
            // "True" or "False".
            if (System.Convert.ToBoolean(value))
            {
                decVal.Store(1);
            }
            else
            {
                decVal.Store(0);
            }

            DebugView.Write(("RESULT : " + SysRoutines.f_string(decVal)).ToString());

            // Returns a copy of the local value as the result.
            return ((DecimalDesc)decVal.ValueCopy());
        }
    }
}
