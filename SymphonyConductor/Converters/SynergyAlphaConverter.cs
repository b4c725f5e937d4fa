/*
 * Implements a WPF IValueConverter that moves text between a binding source and a Synergy alpha
 * field, with its behaviour set by keywords found anywhere in the converter parameter. Convert
 * trims trailing blanks from the source and uppercases it for UC. For KEEPC it instead copies the
 * value through a memproc-allocated alpha buffer and decodes the bytes as Windows-1252 without
 * trimming. ConvertBack handles a null value by returning the OFF(...) text or a blank alpha;
 * otherwise it stores the text in a buffer sized to it, optionally shifts it right to a PAD(n)
 * width, and returns the trailing-trimmed alpha. Both methods view their buffers through the
 * static MemStr and TmpAlpha descriptors and pass their handle collection to disposeHandles in a
 * finally block.
 */
using System;
using System.Text;
using System.Windows.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using Symphony.Core;
using Synergex.SynergyDE;
using _NS_SymphonyConductor;

namespace Symphony.Conductor.Converters
{
    /// <summary>
    /// Converts a string value to an uppercase alpha with proper space filling for an alpha
    /// Converts a string format to a usable Alpha value
    /// </summary>
    public class SynergyAlphaConverter : IValueConverter
    {

        #region Public Methods

        /// <summary>
        /// object Convert
        /// </summary>
        public object Convert([In]object value, [In]Type targetType, [In]object parameter, [In]CultureInfo culture)
        {
            Byte[] tmp;
            String retVal;
            Boolean UC, KeepCase;
            // Holds the memproc allocations of one call. It is created inside try and handed to
            // disposeHandles in finally, so that call also runs after an exception or an early
            // return.
            MemHandles memHandles = null;

            try
            {
                memHandles = new MemHandles();

                // Declare variables
                Int32 lastChar;
                retVal = null;
                UC = false;
                KeepCase = false;
                // Windows-1252 is a single-byte encoding, so in the KEEPC path the decoded text
                // has exactly as many characters as bytes read from the buffer.
                Encoding winOneCodePage = System.Text.Encoding.GetEncoding("Windows-1252");

                // Return an empty string if the value is null
                if (value == null || value.ToString().Length == 0)
                {
                    DebugView.Write("Alpha Convert Value : value is NULL");
                    return "";
                }

                #region Convert Value
                DebugView.Write("Alpha Convert Value : " + value.ToString());
                if (parameter != null)
                {
                    DebugView.Write("Alpha Convert Parameter : " + parameter.ToString());
                }
                #endregion

                #region Set Convert Parameters
                if (parameter != null)
                {
                    String parms = parameter.ToString();
                    // f_instr returns the 1-based position of the keyword or 0. The parameter is
                    // uppercased first, so "uc" matches as well as "UC", and so does any longer
                    // word that merely contains those letters.
                    if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(parms.ToUpper()), new AlphaDesc("UC")) != 0)
                    {
                        UC = true;
                    }

                    // Both flags can be set at once; KEEPC is tested first below, so it takes
                    // precedence over UC.
                    if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(parms.ToUpper()), new AlphaDesc("KEEPC")) != 0)
                    {
                        KeepCase = true;
                    }
                }
                #endregion

                #region Convert Src Value
                if (KeepCase)
                {
                    // Allocates a buffer of value.ToString().Length bytes. The returned handle,
                    // kept in lastChar, is passed to hatm1 on every later access to that memory.
                    lastChar = SysRoutines.memproc(memHandles, Literals.AllocateMemory, IntegerDesc.Cnvrt(value.ToString().Length), VariantDesc.notPassedDecimal);

                    ((AlphaDesc)SysRoutines.hatm1(MemStr.Data.CopyDesc().RelRangeNC(1, value.ToString().Length), IntegerDesc.WrapDesc(ref lastChar))).Store((AlphaDesc)value);
                    // Reads back the same 1..length range as raw bytes, so trailing blanks and the
                    // original case survive, unlike in the other two branches.
                    tmp = (Byte[])(AlphaDesc)SysRoutines.hatm1(MemStr.Data.CopyDesc().RelRangeNC(1, value.ToString().Length), IntegerDesc.WrapDesc(ref lastChar));

                    retVal = winOneCodePage.GetString(tmp, 0, tmp.Length);
                }

                else if (UC)
                {
                    // TrimEnd removes trailing whitespace only and leading blanks are kept; for
                    // example "ab  " becomes "AB".
                    retVal = value.ToString().TrimEnd().ToUpper();
                }
                else
                {
                    retVal = value.ToString().TrimEnd();
                }
                #endregion

                return retVal;
            }
            finally
            {
                SysRoutines.disposeHandles(memHandles);
            }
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
            Byte[] toBuffer = null;
            Encoding winOneCodePage;
            String src, params2, valueText = null;
            Boolean KC;
            Int32 strLen, parmLen, i, endPos, startPos, csetSize;
            Int32 fromIndex, toIndex;
            String cstr;
            MemHandles memHandles = null;

            try
            {
                memHandles = new MemHandles();

                // Declare variables
                Int32 lastChar;
                winOneCodePage = System.Text.Encoding.GetEncoding("Windows-1252");

                if (value == null)
                {
                    DebugView.Write("Alpha ConvertBack Value : value is NULL");
                }
                else
                {
                    DebugView.Write("Alpha ConvertBack Value : " + value.ToString());
                }
                if (parameter != null)
                {
                    DebugView.Write("Alpha ConvertBack Parameter : " + parameter.ToString());
                }

                #region Set Defaults
                // Convert.ToString(null) gives an empty string, so a null value still gets a
                // length here. Zero is raised to 1 so memproc always receives a positive size.
                strLen = System.Convert.ToString(value).Length;

                if (strLen == 0)
                {
                    strLen = 1;
                }

                // TmpAlpha.Data, viewed over 1..strLen through this handle, is the working buffer
                // for the rest of ConvertBack.
                lastChar = SysRoutines.memproc(memHandles, Literals.AllocateMemory, IntegerDesc.WrapDesc(ref strLen), VariantDesc.notPassedDecimal);
                #endregion

                #region No Value
                // With no value, the result comes from the parameter alone: the text inside the
                // parentheses after OFF, or a blank alpha when there is no OFF or no parameter.
                if (value == null)
                {
                    if (parameter != null)
                    {
                        src = parameter.ToString();
                        endPos = 0;
                        startPos = 0;
                        parmLen = src.Length;

                        fromIndex = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(src.ToUpper()), new AlphaDesc("OFF"));
                        if (fromIndex != 0)
                        {
                            // Scans from the keyword up to the first ")"; startPos follows the
                            // last "(" seen before it. For "OFF(N)", OFF is at 1, "(" at 4 gives
                            // startPos 5, ")" at 6 gives endPos 5, and AbsRange(src, 5, 5) returns
                            // "N".
                            for (i = fromIndex; i <= parmLen; i = i + 1)
                            {
                                if (SysUtil.RelRange(src, i, 1) == "(")
                                {
                                    startPos = i + 1;
                                }

                                if (SysUtil.RelRange(src, i, 1) == ")")
                                {
                                    endPos = i - 1;
                                    break;
                                }
                            }

                            if (startPos != 0 && endPos != 0)
                            {
                                cstr = SysUtil.AbsRange(src, startPos, endPos);

                                return cstr;
                            }
                        }
                        else
                        {
                            return Literals.BlankAlpha.ValueCopy();
                        }
                    }
                    else
                    {
                        return Literals.BlankAlpha.ValueCopy();
                    }
                }
                #endregion

                #region Value Set
                KC = false;
                if (parameter != null)
                {
                    src = parameter.ToString();

                    // KEEPC is tested before UC, so a parameter holding both keeps the case. Only
                    // the KEEPC path goes through Windows-1252 bytes.
                    if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(src.ToUpper()), new AlphaDesc("KEEPC")) != 0)
                    {
                        toBuffer = winOneCodePage.GetBytes((String)value);
                        KC = true;
                    }
                    else if (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(src.ToUpper()), new AlphaDesc("UC")) != 0)
                    {
                        valueText = System.Convert.ToString(value).ToUpper();
                    }
                    else
                    {
                        valueText = System.Convert.ToString(value);
                    }
                }
                else
                {
                    valueText = System.Convert.ToString(value);
                }

                if (strLen != 0)
                {
                    // A store that throws leaves the buffer cleared rather than failing the
                    // conversion, so the caller then receives a blank result.
                    try
                    {
                        if (KC)
                        {
                            ((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).Store(AlphaDesc.Cnvrt(toBuffer));
                        }
                        else
                        {
                            ((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).Store(AlphaDesc.Cnvrt(valueText));
                        }
                    }
                    catch (Exception)
                    {
                        ((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).Clear();
                    }
                }

                if (parameter != null)
                {
                    params2 = parameter.ToString();
                    startPos = 0;
                    endPos = 0;
                    csetSize = 0;
                    parmLen = params2.Length;

                    // PAD(n) right-justifies the stored text in a field n wide. Without
                    // parentheses csetSize stays 0, fromIndex becomes -1, and the padding loop
                    // does not run.
                    fromIndex = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(params2.ToUpper()), new AlphaDesc("PAD"));
                    if (fromIndex != 0)
                    {
                        for (i = fromIndex; i <= parmLen; i = i + 1)
                        {
                            if (SysUtil.RelRange(params2, i, 1) == "(")
                            {
                                startPos = i + 1;
                            }

                            if (SysUtil.RelRange(params2, i, 1) == ")")
                            {
                                endPos = i - 1;
                                break;
                            }
                        }

                        if (startPos != 0 && endPos != 0)
                        {
                            // Convert.ToInt16 throws on a non-numeric width. The exception leaves
                            // ConvertBack after the finally block has run disposeHandles.
                            csetSize = System.Convert.ToInt16(SysUtil.AbsRange(params2, startPos, endPos));
                        }

                        // toIndex keeps the width from before strLen may be replaced below, so the
                        // loop runs csetSize minus that width times. When csetSize is not larger,
                        // fromIndex is below toIndex and there is no pass.
                        toIndex = strLen;
                        fromIndex = csetSize - 1;
                        if (csetSize > strLen)
                        {
                            // the padded value is csetSize wide: move it to a buffer of that size
                            cstr = SysRoutines.f_atrim((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).ToString();
                            // lastChar now holds the handle of the csetSize buffer, and strLen is
                            // updated so every later view spans the wider range. The trimmed text
                            // was saved in cstr first so it can be stored into the new view.
                            lastChar = SysRoutines.memproc(memHandles, Literals.AllocateMemory, IntegerDesc.WrapDesc(ref csetSize), VariantDesc.notPassedDecimal);
                            strLen = csetSize;
                            ((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).Store(AlphaDesc.Cnvrt(cstr));
                        }
                        // Each pass stores PadSpace in front of the trailing-trimmed content,
                        // shifting the text one pad to the right. For example, value "42" with
                        // "PAD(5)" gives strLen 2 and csetSize 5, so i runs 2, 3, 4 and three pads
                        // end up before "42".
                        for (i = toIndex; i <= fromIndex; i = i + 1)
                        {
                            ((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).Store(Literals.PadSpace + SysRoutines.f_atrim((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))));
                        }
                    }
                }

                DebugView.Write((Literals.AlphaConvertBackResultText + SysRoutines.f_atrim((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar)))).ToString());
                // The result is trimmed only at the end, so leading pads from PAD survive while
                // trailing blanks of the buffer do not.
                return SysRoutines.f_atrim((AlphaDesc)SysRoutines.hatm1(TmpAlpha.Data.CopyDesc().RelRangeNC(1, strLen), IntegerDesc.WrapDesc(ref lastChar))).ValueCopy();
                #endregion
            }
            finally
            {
                SysRoutines.disposeHandles(memHandles);
            }
        }

        #endregion

        #region Structures

        /// <summary>
        /// Static descriptor used by Convert. Each use takes CopyDesc and narrows it with
        /// RelRangeNC to the allocated length before passing it to hatm1 with the memproc handle.
        /// </summary>
        [SynStruct(md = 132, sz = 1, nm = "Symphony.Conductor.Converters.SynergyAlphaConverter.Convert.memStr")]
        private sealed class MemStr
        {
            public static AlphaDesc Data;
            public static AlphaDesc Buffer;

            static MemStr()
            {
                Data = AlphaDesc.CreateRelative(0, 1);
                Buffer = AlphaDesc.CreateRelative(0, 1);
            }
        }

        /// <summary>
        /// Static descriptor used by ConvertBack in the same way as MemStr. Every access narrows it
        /// to 1..strLen, so the range follows strLen after PAD widens the buffer.
        /// </summary>
        [SynStruct(md = 132, sz = 1, nm = "Symphony.Conductor.Converters.SynergyAlphaConverter.ConvertBack.tmpAlpha")]
        private sealed class TmpAlpha
        {
            public static AlphaDesc Data;
            public static AlphaDesc Buffer;

            static TmpAlpha()
            {
                Data = AlphaDesc.CreateRelative(0, 1);
                Buffer = AlphaDesc.CreateRelative(0, 1);
            }
        }

        #endregion
    }
}
