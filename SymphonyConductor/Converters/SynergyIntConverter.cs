namespace Symphony.Conductor.Converters
{
    using Symphony.Core;
    using Synergex.SynergyDE;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>Integer Converter</summary>
    public class SynergyIntConverter : IValueConverter
    {
        /// <summary>Convert the value</summary>
        /// <param name="value">The user value</param>
        /// <param name="targetType">The target type to convert to</param>
        /// <param name="parameter">The converter parameter (not used)</param>
        /// <param name="culture">The culture (not used)</param>
        /// <returns>The converted value</returns>
        public object Convert(
            [In] object value,
            [In] Type targetType,
            [In] object parameter,
            [In] System.Globalization.CultureInfo culture)
        {
            // A null source shows as no value rather than 0.
            if (value == null)
            {
                return null;
            }

            if (value != null) DebugView.Write("Integer Convert Value : " + value.ToString());
            if (targetType != null) DebugView.Write("Integer Convert Target type : " + targetType.ToString());
            if (parameter != null) DebugView.Write("Integer Convert Parameter : " + parameter.ToString());

            int flag = 0;
            try
            {
                // Text that is not a whole number, or a value outside the int range, throws here
                // and leaves the result at 0. Fractions are rounded with halves to even, so 2.5
                // gives 2 and 3.5 gives 4.
                flag = System.Convert.ToInt32(value);
            }
            catch (Exception ee)
            {
                DebugView.Write("Value passed to converter (DTF) :" + value.ToString() + ": end value", true);
                DebugView.WriteException(ee);
            }

            int result = flag;
            DebugView.Write("Integer Convert return : " + result);

            return (result);
        }

        /// <summary>Convert back</summary>
        /// <param name="value">The user value</param>
        /// <param name="targetType">The target type to convert to</param>
        /// <param name="parameter">The converter parameter (not used)</param>
        /// <param name="culture">The culture (not used)</param>
        /// <returns>The converted value</returns>
        public object ConvertBack(
            [In] object value,
            [In] Type targetType,
            [In] object parameter,
            [In] System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    // A null target value is stored as integer zero.
                    return (IntegerDesc.Cnvrt(0));
                }

                if (value != null) DebugView.Write("Integer ConvertBack Value : " + value.ToString());
                if (targetType != null) DebugView.Write("Integer ConvertBack Target type : " + targetType.ToString());
                if (parameter != null) DebugView.Write("Integer ConvertBack Parameter : " + parameter.ToString());

                int result = 0;
                // A cleared field stores 0 instead of raising a conversion error.
                if (value.ToString().Length > 0)
                {
                    // The value is parsed as a long first and then narrowed to int by the cast.
                    result = (int)System.Convert.ToInt64(value);
                }

                DebugView.Write(("RESULT : " + SysRoutines.f_string(result)).ToString());

                // The int is widened back to long for IntegerDesc.Cnvrt.
                return (IntegerDesc.Cnvrt(System.Convert.ToInt64(result)));
            }
            catch (Exception ex)
            {
                // text that is no whole number is a conversion error: the source keeps its value
                DebugView.WriteException(ex);
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
