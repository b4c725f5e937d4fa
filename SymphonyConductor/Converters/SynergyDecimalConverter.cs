/*
 * Converts between integer-scaled numbers and displayed values for WPF data bindings, using
 * Synergy descriptor types for parsing and storage. The binding parameter text selects the mode:
 * "TRUE" turns on decimal scaling, with the number of places read from the two characters after a
 * '#' marker, and "FALSE" makes Convert show zero as an empty string. Convert divides the bound
 * value by ten once per place, and ConvertBack multiplies the edited text back up before storing
 * it in a 28-digit DecimalDesc. Both directions log their inputs and results through DebugView.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Data;
using Synergex.SynergyDE;
using Symphony.Core;

namespace Symphony.Conductor.Converters
{
    /// <summary>
    /// Stateless, so one instance can serve any number of bindings.
    /// </summary>
    public class SynergyDecimalConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(
            [In] Object value,
            [In] Type targetType,
            [In] Object parameter,
            [In] CultureInfo culture)
        {
            // A null source value goes back to the binding as null, before any logging or parsing.
            if (value == null)
            {
                return value;
            }

            if (value != null)
            {
                DebugView.Write("Decimal Convert Value : " + value.ToString());
            }
            if (targetType != null)
            {
                DebugView.Write("Decimal Convert Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("Decimal Convert Parameter : " + parameter.ToString());
            }

            // The two flags are independent, so a parameter holding both words enables both
            // behaviours.
            bool returnWhenZero = false;
            bool getRidOFZeros = false;

            if (parameter != null)
            {
                string lcl_param = parameter.ToString();

                // Upper-casing first makes the keyword match case-insensitive, and f_instr returns
                // 0 when the text is not found.
                if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(lcl_param.ToUpper()), "FALSE") != 0)
                {
                    returnWhenZero = true;
                }

                if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(lcl_param.ToUpper()), "TRUE") != 0)
                {
                    getRidOFZeros = true;
                }
            }

            //decimal
            if (getRidOFZeros)
            {
                // For example, parameter "TRUE#02" finds '#' at position 5 and reads "02" from
                // positions 6 to 7, giving two places.
                AlphaDesc lcl_param = new AlphaDesc(50);
                DecimalDesc lcl_decPlaces = new DecimalDesc(2);
                decimal lcl_decVal = 0;

                lcl_param.Store(AlphaDesc.Cnvrt(parameter.ToString()));
                int markerPos = SysRoutines.f_instr(1, lcl_param, "#");
                lcl_decPlaces.Store((AlphaDesc)lcl_param.RelRange(markerPos + 1, 2));

                try
                {
                    // If conversion fails the exception is logged and lcl_decVal keeps 0, so the
                    // zero handling below still applies.
                    lcl_decVal = System.Convert.ToDecimal(value);
                }
                catch (Exception ex)
                {
                    DebugView.Write("Value passed to converter (D) :" + value.ToString() + ": end value", true);
                    DebugView.WriteException(ex);
                }

                // The empty string lets a bound field show blank instead of 0 when "FALSE" is
                // present.
                if (returnWhenZero && lcl_decVal == 0)
                {
                    return "";
                }

                int decimalPlaces = lcl_decPlaces.ToInt();
                // Repeated division shifts the decimal point, so 12345 with two places becomes
                // 123.45.
                for (int place = 1; place <= decimalPlaces; place++)
                {
                    lcl_decVal = lcl_decVal / 10;
                }

                DebugView.Write("Decimal Convert Parameter : " + lcl_decVal.ToString());
                return lcl_decVal;
            }
            else
            {
                // Without "TRUE" the value is passed through as a whole long, and any fractional
                // part is not kept as a decimal.
                long lcl_intVal = 0;

                try
                {
                    lcl_intVal = System.Convert.ToInt64(value);
                }
                catch (Exception ex)
                {
                    DebugView.Write("Value passed to converter (D) :" + value.ToString() + ": end value", true);
                    DebugView.WriteException(ex);
                }

                if (returnWhenZero && lcl_intVal == 0L)
                {
                    return "";
                }

                DebugView.Write("Decimal Convert Parameter : " + lcl_intVal.ToString());
                return lcl_intVal;
            }
        }

        public object ConvertBack(
            [In] Object value,
            [In] Type targetType,
            [In] Object parameter,
            [In] CultureInfo culture)
        {
            // A null edit comes back as a one-digit zero DecimalDesc rather than null, so the
            // source always receives a number.
            if (value == null)
            {
                DecimalDesc lcl_zero = new DecimalDesc(1);
                lcl_zero.Store(0);
                return ((DecimalDesc)lcl_zero.ValueCopy());
            }

            if (value != null)
            {
                DebugView.Write("Decimal ConvertBack Value : " + value.ToString());
            }
            if (targetType != null)
            {
                DebugView.Write("Decimal ConvertBack Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("Decimal ConvertBack Parameter : " + parameter.ToString());
            }

            bool getRidOFZeros = false;

            if (parameter != null)
            {
                string lcl_param = parameter.ToString();

                // Only "TRUE" is checked here, because ConvertBack never produces the
                // blank-for-zero result.
                if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(lcl_param.ToUpper()), "TRUE") != 0)
                {
                    getRidOFZeros = true;
                }
            }

            if (getRidOFZeros == true)
            {
                AlphaDesc lcl_aVal = new AlphaDesc(28);
                // Ten implied places hold the fractional digits the user typed until they are
                // scaled into whole units.
                ImpliedDecimalDesc lcl_impdecVal = new ImpliedDecimalDesc(28, 10);
                DecimalDesc lcl_decVal = new DecimalDesc(28);
                string lcl_text = System.Convert.ToString(value);

                // Empty text skips parsing, so the new lcl_decVal descriptor is returned
                // unchanged.
                if (lcl_text.Length != 0)
                {
                    try
                    {
                        lcl_aVal.Store(lcl_text);
                        lcl_impdecVal.Store(lcl_aVal);
                    }
                    catch (Exception)
                    {
                        // Text that cannot be parsed as a number is treated as zero instead of
                        // failing the binding.
                        lcl_impdecVal.Store(0);
                    }

                    AlphaDesc lcl_param = new AlphaDesc(50);
                    DecimalDesc lcl_decPlaces = new DecimalDesc(2);
                    lcl_param.Store(AlphaDesc.Cnvrt(parameter.ToString()));
                    int markerPos = SysRoutines.f_instr(1, lcl_param, "#");
                    // The place count is read the same way as in Convert, so both directions scale
                    // by the same factor.
                    lcl_decPlaces.Store((AlphaDesc)lcl_param.RelRange(markerPos + 1, 2));

                    int decimalPlaces = lcl_decPlaces.ToInt();
                    // This undoes Convert's division, so "123.45" with "#02" becomes 12345 before
                    // it is stored in lcl_decVal.
                    for (int place = 1; place <= decimalPlaces; place++)
                    {
                        lcl_impdecVal.Store(lcl_impdecVal * 10);
                    }

                    lcl_decVal.Store(lcl_impdecVal);
                }

                DebugView.Write("Decimal ConvertBack Parameter : " + SysRoutines.f_string((NumericParam)lcl_decVal).ToString());
                // A value copy is returned rather than the local descriptor itself.
                return ((DecimalDesc)lcl_decVal.ValueCopy());
            }
            else
            {
                AlphaDesc lcl_aVal = new AlphaDesc(28);
                DecimalDesc lcl_decVal = new DecimalDesc(28);
                string lcl_text = System.Convert.ToString(value);

                // Here the text is stored as given, with no scaling applied.
                if (lcl_text.Length != 0)
                {
                    try
                    {
                        lcl_aVal.Store(lcl_text);
                        lcl_decVal.Store(lcl_aVal);
                    }
                    catch (Exception)
                    {
                        lcl_decVal.Store(0);
                    }
                }

                DebugView.Write("Decimal ConvertBack Parameter : " + SysRoutines.f_string((NumericParam)lcl_decVal).ToString());
                return ((DecimalDesc)lcl_decVal.ValueCopy());
            }
        }

        #endregion
    }
}
