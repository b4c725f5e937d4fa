/*
 * Converts values between WPF binding and Synergy implied-decimal data. Convert turns the source
 * value into a .NET decimal, falling back to 0 when it can't be converted. ConvertBack stores the
 * user's entry in an ImpliedDecimalDesc declared as 28,10, using 0 for unconvertible input. Both
 * directions log their input and result through DebugView.
 */
namespace Symphony.Conductor.Converters
{
    using Symphony.Core;
    using Synergex.SynergyDE;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Data;

    /// <summary>Implied decimal Converter</summary>
    public class SynergyImpliedDecimalConverter : IValueConverter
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
            // A null source passes through as null rather than becoming 0.
            if (value == null)
            {
                return null;
            }

            if (value != null) DebugView.Write("ImpliedDecimal Convert Value : " + value.ToString());
            if (targetType != null) DebugView.Write("ImpliedDecimal Convert Target type : " + targetType.ToString());
            if (parameter != null) DebugView.Write("ImpliedDecimal Convert Parameter : " + parameter.ToString());

            decimal result = 0;
            // Any value Convert.ToDecimal rejects is logged and the result stays 0: the integer 5
            // gives 5m, while the text "abc" throws and gives 0.
            try
            {
                result = System.Convert.ToDecimal(value);
            }
            catch (Exception ee)
            {
                DebugView.Write("Value passed to converter (ID) :" + value.ToString() + ": end value", true);
                DebugView.WriteException(ee);
            }

            DebugView.Write("ImpliedDecimal Convert return : " + result);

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
            // A fresh descriptor is built on every call, so nothing from an earlier conversion
            // carries over.
            ImpliedDecimalDesc result = new ImpliedDecimalDesc(28, 10);
            try
            {
                if (value != null) DebugView.Write("ImpliedDecimal ConvertBack Value : " + value.ToString());
                if (targetType != null) DebugView.Write("ImpliedDecimal ConvertBack Target type : " + targetType.ToString());
                if (parameter != null) DebugView.Write("ImpliedDecimal ConvertBack Parameter : " + parameter.ToString());

                // Null or empty text skips Store and leaves the new descriptor as constructed,
                // instead of attempting a conversion that would throw.
                if (value != null && value.ToString().Length > 0)
                {
                    result.Store(System.Convert.ToDecimal(value));
                }
            }
            catch (Exception)
            {
                // Text that is not a number stores 0, so a bad entry becomes zero rather than a
                // binding error.
                result.Store(0);
            }

            DebugView.Write(("RESULT : " + SysRoutines.f_string(result)).ToString());

            return ((ImpliedDecimalDesc)result.ValueCopy());
        }
    }
}
