/*
 * WPF value converters that move values between Synergy descriptor types (DecimalDesc,
 * IntegerDesc, AlphaDesc) and the bool, Visibility, DateTime and text values that controls bind
 * to. Each converter keeps no state between calls: where a Synergy value has to be built, a
 * fixed-size buffer is declared on the stack inside the call and descriptors are laid over it.
 * Convert and ConvertBack of the enum converters are symmetric: a control is checked when the
 * bound number equals the ConverterParameter, and checking it writes that parameter back. The date
 * converter reads and writes one 20-digit decimal, splitting it into date and time fields by digit
 * position.
 */
using Symphony.Core;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Synergex.SynergyDE;
using System.Runtime.InteropServices;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Symphony.Conductor.Converters {
    /// <summary>
    /// Maps a decimal enum field to a checked state, typically one control per enum value with the
    /// value given as ConverterParameter.
    /// </summary>
    public class DecimalEnumToBooleanConverter : IValueConverter {
        /// <summary>
        /// Null input returns UnsetValue, so the binding falls back instead of showing false. Both
        /// sides go through Convert.ToInt32, so a value of 3 and a parameter of "3" compare equal
        /// and give true.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
            {
                return DependencyProperty.UnsetValue;
            }
            if (value != null)
            {
                DebugView.Write("DecimalEnumToBooleanConverter Convert value : " + value.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("DecimalEnumToBooleanConverter Convert parameter : " + parameter.ToString());
            }
            int int_value = System.Convert.ToInt32(value);
            int int_parameter = System.Convert.ToInt32(parameter);
            DebugView.Write("DecimalEnumToBooleanConverter Convert Result : " + (int_value == int_parameter ? 1M : 0M).ToString());
            return int_value == int_parameter;
        }

        /// <summary>
        /// Raw 32-byte storage for the 28-digit decimal built in ConvertBack.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 32)]
        private struct TargetValueBuffer
        {
        }

        /// <summary>
        /// Only a checked control yields the parameter value; an unchecked one yields decimal zero,
        /// so unchecking never restores a previous value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
            {
                return DependencyProperty.UnsetValue;
            }
            if (value != null)
            {
                DebugView.Write("DecimalEnumToBooleanConverter ConvertBack value : " + value.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("DecimalEnumToBooleanConverter ConvertBack parameter : " + parameter.ToString());
            }
            bool boo_value = (bool)value;
            TargetValueBuffer buffer = default(TargetValueBuffer);
            // The DecimalDesc is laid over the stack buffer at offset 0 with 28 digits, so the
            // parsed parameter must fit in 28 digits.
            DecimalDesc targetValue = new DecimalDesc(SysUtil2.MakePtr<TargetValueBuffer>(ref buffer), 0, 28);
            try
            {
                // The parameter text is parsed as a Synergy decimal; text that cannot be converted
                // is caught and the binding gets UnsetValue, leaving the source unchanged.
                targetValue.Store((VariantDesc)AlphaDesc.Cnvrt(parameter.ToString()).CnvrtToDecimalDesc());
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
            if (boo_value)
            {
                DebugView.Write("DecimalEnumToBooleanConverter ConvertBack Result : " + (DecimalDesc)targetValue.ValueCopy());
                return (DecimalDesc)targetValue.ValueCopy();
            }
            else
            {
                DebugView.Write("DecimalEnumToBooleanConverter ConvertBack Result : '' ");
                return (DecimalDesc)_NS_SymphonyConductor.Literals.DecimalZero.ValueCopy();
            }
        }
    }

    /// <summary>
    /// Holds default values for bindings; the attribute argument is kept as it stands.
    /// </summary>
    public class DefaultValues {
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        private struct SysTimeBuffer
        {
        }

        [SynLoadAttribute(tp = 9)]
        public static DecimalDesc TodayYYYYMMDD()
        {
            // The 24-byte buffer backs a 20-character alpha that receives the f_datetime
            // timestamp; with the argument not passed, f_datetime is asked for the current time.
            SysTimeBuffer buffer = default(SysTimeBuffer);
            AlphaDesc sysTime = new AlphaDesc(SysUtil2.MakePtr<SysTimeBuffer>(ref buffer), 20);
            sysTime.Store(SysRoutines.f_datetime((NumericParam)VariantDesc.notPassedDecimal));
            // Characters 1 through 8 of the timestamp are cast to a decimal, so the result has
            // eight digits.
            return (DecimalDesc)SysRoutines.H_DCAST((AlphaDesc)sysTime.RelRange(1, 8)).ValueCopy();
        }
    }

    /// <summary>
    /// Shows the first validation error of a control, for use in a tooltip or error label bound to
    /// Validation.Errors.
    /// </summary>
    public class ErrorContentConverter : IValueConverter {       

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DebugView.Write("ErrorContentConverter Convert ");
            ReadOnlyObservableCollection<ValidationError> v_ValidationErrors = value as ReadOnlyObservableCollection<ValidationError>;
            // Anything other than a non-empty error collection, including null, gives an empty
            // string, so the display clears when validation passes.
            if (v_ValidationErrors == null || v_ValidationErrors.Count <= 0) { 
                return string.Empty;
            }            
            return v_ValidationErrors[0].ErrorContent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Integer counterpart of the decimal enum converter, but null input gives false rather than
    /// UnsetValue.
    /// </summary>
    public class IntEnumToBooleanConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
            {
                return false;
            }
            if (value != null)
            {
                DebugView.Write("IntEnumToBooleanConverter Convert value : " + value.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("IntEnumToBooleanConverter Convert parameter : " + parameter.ToString());
            }
            int int_value = System.Convert.ToInt32(value);
            int int_parameter = System.Convert.ToInt32(parameter);
            DebugView.Write("IntEnumToBooleanConverter Convert Result : " + (int_value == int_parameter ? 1 : 0).ToString());
            return int_value == int_parameter;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int val;

            // A null value or parameter writes integer zero back to the source.
            if ((value == null) || (parameter == null))
            {
                return (IntegerDesc)_NS_SymphonyConductor.Literals.IntegerZero.ValueCopy();
            }
            if (value != null)
            {
                DebugView.Write("IntEnumToBooleanConverter ConvertBack value : " + value.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("IntEnumToBooleanConverter ConvertBack parameter : " + parameter.ToString());
            }
            // Convert.ToBoolean accepts a bool or text such as "True"; when it is true the
            // parameter, for example "2", is written back as the integer 2, otherwise val stays 0.
            bool boo_value = System.Convert.ToBoolean(value);
            int int_parameter = System.Convert.ToInt32(parameter);
            val = 0;
            if (boo_value)
            {
                DebugView.Write("IntEnumToBooleanConverter ConvertBack Result : " + int_parameter.ToString());
                val = int_parameter;
            }
            else
            {
                DebugView.Write("IntEnumToBooleanConverter ConvertBack Result : '' ");
            }
            return (IntegerDesc)IntegerDesc.WrapDesc(ref val).ValueCopy();
        }
    }
    /// <summary>
    /// The parameter is a pipe-separated list that must start and end with '|', for example
    /// "|A|B|C|".
    /// </summary>
    public class IsInValueListConverter : IValueConverter
    {
        public object Convert(object value,Type targetType,object parameter,CultureInfo culture)
        {
            if ((value == null) || (parameter == null))
            {
                return null;
            }
            var v_Value = value.ToString();
            var v_Parmeter = parameter.ToString();
            // The value is wrapped in pipes before searching, so "B" matches "|A|B|C|" at position
            // 4 and gives true, while "A" does not match the partial item "AB". A list with no
            // leading pipe never matches its first item.
            return SysRoutines.f_instr(1, AlphaDesc.Cnvrt(v_Parmeter), AlphaDesc.Cnvrt("|" + v_Value + "|")) > 0;

        }

        public object ConvertBack(object value,Type targetType,object parameter,CultureInfo culture)
        {
            return null;
        }

    }

    /// <summary>
    /// Guards a binding against null: a null source value is never pushed to the target, and
    /// ConvertBack gives the source a number in place of null. The methods are virtual so
    /// subclasses can change either direction.
    /// </summary>
    public class NullItemProtectedConverter : IValueConverter {

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value != null) {
                return value;
            }

            // Binding.DoNothing leaves the target's current value in place, so a control such as a
            // selector keeps its selection when the source briefly becomes null.
            return Binding.DoNothing;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // A cleared target writes the long value 0, not an int.
            if (value == null) {
                return 0L;
            }

            int result;
            // Only int targets are parsed, so "42" becomes 42; text that is not a number, or any
            // other target type, leaves the source unchanged.
            if (targetType == typeof(int) && int.TryParse(value.ToString(), out result)) {
                return result;
            }

            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Inverts a bool into visibility: true hides the element and false shows it.
    /// </summary>
    public class RevBoolToVisibilityConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool _visible = true;
            if (value == null) return null;

            // Hidden keeps the element's layout space, unlike Collapsed.
            if ((bool)value == _visible)
                return Visibility.Hidden;
            else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value == null) ? (object) null : (object) null;
        }
    }

    /// <summary>
    /// Converts a 20-digit Synergy decimal date-time into a DateTime and back.
    /// </summary>
    public class SynergyAlphaDateTimeConverter : IValueConverter
    {
        [StructLayout(LayoutKind.Explicit, Size = 24)]
        private struct DateLayoutBuffer
        {
        }

        /// <summary>
        /// All fields are views over one buffer: dateLayout and dateLayouta cover digits 0 to 19 as
        /// a number and as text, year is digits 0 to 3, month 4 to 5, day 6 to 7, hour 8 to 9,
        /// minute 10 to 11, second 12 to 13 and the six-digit fraction 14 to 19. Storing into one
        /// view changes what the others read.
        /// </summary>
        private sealed class DateLayout
        {
            public DecimalDesc sec;
            public DecimalDesc dateLayout;
            public AlphaDesc dateLayouta;
            public DecimalDesc hour;
            public DecimalDesc day;
            public DecimalDesc min;
            public DecimalDesc milisec;
            public DecimalDesc mon;
            public DecimalDesc year;

            public DateLayout(ref DateLayoutBuffer buffer)
            {
                IntPtr ptr = SysUtil2.MakePtr<DateLayoutBuffer>(ref buffer);
                sec = new DecimalDesc(ptr, 12, 2);
                dateLayout = new DecimalDesc(ptr, 0, 20);
                dateLayouta = new AlphaDesc(ptr, 0, 20);
                hour = new DecimalDesc(ptr, 8, 2);
                day = new DecimalDesc(ptr, 6, 2);
                min = new DecimalDesc(ptr, 10, 2);
                milisec = new DecimalDesc(ptr, 14, 6);
                mon = new DecimalDesc(ptr, 4, 2);
                year = new DecimalDesc(ptr, 0, 4);
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            DateLayoutBuffer buffer = default(DateLayoutBuffer);
            DateLayout layout = new DateLayout(ref buffer);
            DateTime tmpDate;
            bool defaultToToday = true;

            if (value != null)
            {
                DebugView.Write("DateTime Convert Value : " + value.ToString());
            }
            if (targetType != null)
            {
                DebugView.Write("DateTime Convert Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("DateTime Convert Parameter : " + parameter.ToString());
            }

            // The buffer is cleared first so a short input cannot leave stale digits behind.
            layout.dateLayout.Clear();
            if (parameter != null)
            {
                string all_fields = parameter.ToString();
                // The parameter is uppercased before the search, so the NoDefaultToToday literal
                // matches whatever its case in the parameter.
                if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(all_fields.ToUpper()), _NS_SymphonyConductor.Literals.NoDefaultToToday) != 0)
                {
                    defaultToToday = false;
                }
            }
            layout.dateLayouta.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)));
            // The value's text is stored through the alpha view and tested through the decimal
            // view; a zero value takes the today branch. A nonzero value whose month, day or time
            // fields are out of range makes the DateTime constructor throw.
            if (layout.dateLayout)
            {
                int iYear = (int)layout.year;
                int iMon = (int)layout.mon;
                int iDay = (int)layout.day;
                int iHour = (int)layout.hour;
                int iMin = (int)layout.min;
                int iSec = (int)layout.sec;
                int iMilisec = (int)layout.milisec;
                // DateTime accepts 0 to 999 milliseconds, but the field holds six digits: 000123
                // gives 123, while 500000 is reset to 0.
                if (iMilisec > 999)
                {
                    iMilisec = 0;
                }
                tmpDate = new DateTime(iYear, iMon, iDay, iHour, iMin, iSec, iMilisec);
            }
            else
            {
                tmpDate = DateTime.Today;
            }
            DebugView.Write("DateTme Convert resulting date : " + tmpDate.ToString());
            // A zero value with NoDefaultToToday gives an empty string, so the control shows
            // nothing instead of today's date.
            if ((!layout.dateLayout) && (!defaultToToday))
            {
                return string.Empty;
            }
            return tmpDate;
        }

        /// <summary>
        /// Each DateTime component is stored into its digit range; milliseconds are 0 to 999, so
        /// 250 ms becomes 000250 in the six-digit field, which Convert reads back as 250.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
            {
                return (DecimalDesc)_NS_SymphonyConductor.Literals.DecimalZero.ValueCopy();
            }
            DateLayoutBuffer buffer = default(DateLayoutBuffer);
            DateLayout layout = new DateLayout(ref buffer);
            if (value != null)
            {
                DebugView.Write("DateTime ConvertBack Value : " + value.ToString());
            }
            if (targetType != null)
            {
                DebugView.Write("DateTime ConvertBack Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("DateTime ConvertBack Parameter : " + parameter.ToString());
            }
            // Convert.ToDateTime accepts a DateTime or parsable text and throws on anything else.
            DateTime tmpDate = System.Convert.ToDateTime(value);
            layout.year.Store(tmpDate.Year);
            layout.mon.Store(tmpDate.Month);
            layout.day.Store(tmpDate.Day);
            layout.hour.Store(tmpDate.Hour);
            layout.min.Store(tmpDate.Minute);
            layout.sec.Store(tmpDate.Second);
            layout.milisec.Store(tmpDate.Millisecond);
            DebugView.Write((_NS_SymphonyConductor.Literals.DateTimeConvertBackResultText + layout.dateLayouta).ToString());
            return (DecimalDesc)layout.dateLayout.ValueCopy();
        }
    }
}
