/*
 * Maps a Synergy Y/N alpha to a Boolean for WPF bindings and back. Convert uppercases the value
 * held in a one-character alpha and yields true only when it equals Literals.YesText. ConvertBack
 * stores YesText or NoText according to the Boolean it receives.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using Symphony.Core;
using Synergex.SynergyDE;
using _NS_SymphonyConductor;

namespace Symphony.Conductor.Converters
{
    /// <summary>
    /// Converts a string format to a boolean and return if the Y or N
    /// </summary>
    public class SynergyAlphaYNConverter : IValueConverter
    {

        #region Public Methods

        /// <summary>
        /// object Convert
        /// </summary>
        public object Convert([In]object value, [In]Type targetType, [In]object parameter, [In]CultureInfo culture)
        {
            Boolean returnValue;
            // aVal is one character wide and is uppercased before the comparison, so lowercase
            // input compares the same as uppercase.
            AlphaDesc aVal = new AlphaDesc(" ");
            // A null value returns null rather than false.
            if (value == null)
            {
                return null;
            }

            #region Convert Value
            DebugView.Write("AlphaYN Convert Value : " + value.ToString());
            if (targetType != null)
            {
                DebugView.Write("AlphaYN Convert Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("AlphaYN Convert Parameter : " + parameter.ToString());
            }
            #endregion

            aVal.Store(AlphaDesc.Cnvrt(System.Convert.ToString(value)));
            AlphaDesc.ToUpper(aVal);

            if (aVal == Literals.YesText)
            {
                returnValue = true;

            }
            else
            {
                returnValue = false;
            }

            DebugView.Write("AlphaYN Convert result : " + returnValue.ToString());

            return returnValue;
        }


        /// <summary>
        /// convertBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack([In]object value, [In]Type targetType, [In]object parameter, [In]CultureInfo culture)
        {
            AlphaDesc aVal = new AlphaDesc(" ");
            if (value == null)
            {
                // A null value yields a blank alpha instead of NoText.
                return Literals.BlankAlpha.ValueCopy();
            }

            #region Convert Value
            DebugView.Write("AlphaYN ConvertBack Value : " + value.ToString());
            if (targetType != null)
            {
                DebugView.Write("AlphaYN ConvertBack Target type : " + targetType.ToString());
            }
            if (parameter != null)
            {
                DebugView.Write("AlphaYN ConvertBack Parameter : " + parameter.ToString());
            }
            #endregion

            #region determine return value
            // System.Convert.ToBoolean accepts a bool, or the strings "True" and "False" in any
            // case; any other string throws FormatException.
            if (System.Convert.ToBoolean(value))
            {
                aVal.Store(Literals.YesText);
            }
            else
            {
                aVal.Store(Literals.NoText);
            }

            #endregion
            DebugView.Write((Literals.AlphaYNConvertBackResultText + aVal).ToString());
            return aVal.ValueCopy();
        }

        #endregion
    }
}
