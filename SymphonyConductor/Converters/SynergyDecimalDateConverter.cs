/*
 * Converts between Synergy decimal date fields and .NET DateTime values for WPF bindings. Convert
 * parses the bound number according to the format codes found in the converter parameter (J, D6,
 * D6R, D6S, D8, D8R, D8S, plus NTD to turn off the today default). It assembles an eight-digit
 * year-month-day layout and then builds a DateTime from it. ConvertBack splits a DateTime into
 * that layout and repacks it in the requested format. Each call allocates an explicit-layout
 * struct on its own stack, and a nested records class wraps its bytes with DecimalDesc and
 * AlphaDesc views at fixed offsets, so views that share offsets read and write the same digits.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Data;

namespace Symphony.Conductor.Converters
{
    using Symphony.Core;
    using Synergex.SynergyDE;

    /// <summary>
    /// Two flags that Convert reads and writes directly. gotDate records that some format block
    /// filled the layout, and defaultToToday, cleared by NTD, decides whether an empty result
    /// becomes today or null. The offsets 0 and 4 give the 8-byte size that structConverter
    /// reserves for this struct at offset 32.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]
    struct structConvertflags
    {
        [FieldOffset(0)]
        public bool gotDate;

        [FieldOffset(4)]
        public bool defaultToToday;
    }

    /// <summary>
    /// Working values for Convert: the year, month and day read back as ints from the digit layout,
    /// and the DateTime built from them at offset 12. It occupies bytes 8 through 27 of
    /// structConverter, between the date layout and the flags.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 20)]
    struct structConvert
    {
        [FieldOffset(0)]
        public int iYear;

        [FieldOffset(4)]
        public int iMon;

        [FieldOffset(8)]
        public int iDay;

        /// <summary>
        /// Holds the result: the parsed date, or today when the layout is empty or the date cannot
        /// be built.
        /// </summary>
        [FieldOffset(12)]
        public DateTime tmpDate;
    }

    /// <summary>
    /// Eight bytes backing the YYYYMMDD date layout. ConvertDateLayout maps a whole 8-digit
    /// decimal, an 8-character alpha view, and year, month and day sub-views over these same bytes,
    /// so storing through one view changes what the others read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    unsafe struct structdateLayout
    {
        public fixed byte data[8];
    }

    /// <summary>
    /// Sixty-four bytes backing Convert's per-format scratch numbers. ConvertLocals gives each
    /// format its own 8-byte slot at offsets 0, 8 and so on up to 56, so the format blocks in
    /// Convert never overwrite one another's digits.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    unsafe struct structConvertLocals
    {
        public fixed byte data[64];
    }

    /// <summary>
    /// One 104-byte stack block for a single Convert call: layout at 0, working values at 8, flags
    /// at 32 and scratch digits at 40. Convert creates it fresh on every call, so no state carries
    /// from one conversion to the next.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 104)]
    struct structConverter
    {
        [FieldOffset(0)]
        public structdateLayout dateLayout;

        [FieldOffset(8)]
        public structConvert convert;

        [FieldOffset(32)]
        public structConvertflags convertflags;

        [FieldOffset(40)]
        public structConvertLocals locals;
    }

    /// <summary>
    /// ConvertBack's 24-byte date area. Bytes 0 to 7 hold the YYYYMMDD layout and bytes 8 to 15 the
    /// DDMMYYYY copy used on the Julian path; neither has a declared field, and both are reached
    /// only through ConvertBackDateLayout's descriptors. The DateTime sits after them at offset 16.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    struct structConvertBack
    {
        [FieldOffset(16)]
        public DateTime tmpDate;
    }

    /// <summary>
    /// Forty-eight bytes of scratch for ConvertBack, one 8-byte slot per output format as laid out
    /// by ConvertBackLocals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    unsafe struct structConvertBackLocals
    {
        public fixed byte data[48];
    }

    /// <summary>
    /// One stack block for a single ConvertBack call: the date area at bytes 0 to 23 and the output
    /// scratch at bytes 24 to 71.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 72)]
    struct structConverterBack
    {
        [FieldOffset(0)]
        public structConvertBack convertBack;

        [FieldOffset(24)]
        public structConvertBackLocals locals;
    }

    /// <summary>
    /// Converter for the Synergy DateTime SDE field (DateTime stored as a decimal)
    /// </summary>
    public class SynergyDecimalDateConverter : IValueConverter
    {

        /// <summary>
        /// Turns the bound decimal into a DateTime for display, and returns null at once for a null
        /// value. With a parameter, each format code found in it runs its own parse block in a
        /// fixed order, and a later matching block overwrites the year, month and day set by an
        /// earlier one. Without a parameter, or when no block sets gotDate, the raw text is read as
        /// YYYYMMDD. The assembled digits then become a DateTime, or today, or null when NTD is
        /// given and nothing usable was found.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                structConverter structvar;
                // All fields start zeroed. ConvertRecords builds its descriptors over this
                // struct's bytes, so the struct must exist before the records, and all digit work
                // below goes through the records.
                structvar = new structConverter();
                ConvertRecords records = new ConvertRecords(ref structvar);

                // gotDate starts false so the raw-text path runs unless a format block succeeds.
                // defaultToToday starts true so an empty result becomes today unless NTD is
                // present.
                structvar.convertflags.gotDate = false;
                structvar.convertflags.defaultToToday = true;

                DebugView.Write("Date Convert Value : " + value.ToString());
                if (targetType != null)
                    DebugView.Write("Date Convert Target type : " + targetType.ToString());

                if (parameter != null)
                    DebugView.Write("Date Convert Parameter : " + parameter.ToString());

                records.dateLayout.dateLayout.Clear();

                int convertIndex;
                AlphaDesc textVal;
                // Format codes are matched as substrings of the upper-cased parameter. Because
                // f_instr is treated as not found when it returns 0, lower-case codes also work,
                // and one parameter can trigger several blocks.
                if (parameter != null)
                {
                    // The upper-cased parameter is converted to an AlphaDesc once and reused by
                    // every f_instr test that follows.
                    textVal = AlphaDesc.Cnvrt(parameter.ToString().ToUpper());
                    convertIndex = SysRoutines.f_instr(1, textVal, "D8R");
                    // D8R, YYYYMMDD. The value's text is converted to a decimal and stored in its
                    // 8-digit slot; if that slot tests true, digits 1-4 go to the year, 5-6 to the
                    // month and 7-8 to the day.
                    if (convertIndex != 0)
                    {
                        DebugView.Write("Date Convert doing reverse D8 date processing");
                        records.locals.reverseD8Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());

                        if (records.locals.reverseD8Date)
                        {
                            records.dateLayout.year.Store((DecimalDesc)records.locals.reverseD8Date.RelRange(1, 4));
                            records.dateLayout.mon.Store((DecimalDesc)records.locals.reverseD8Date.RelRange(5, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.reverseD8Date.RelRange(7, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    convertIndex = SysRoutines.f_instr(1, textVal, "J");
                    // J or J5: the value is taken as an integer Julian day number.
                    if (convertIndex != 0 || ((convertIndex = SysRoutines.f_instr(1, textVal, "J5")) != 0))
                    {
                        DebugView.Write("Date Convert doing julian date processing");

                        int jDate = 0;
                        // A value that Convert.ToInt32 rejects is logged and leaves jDate at 0.
                        try
                        {
                            jDate = System.Convert.ToInt32(value);
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        // Only a nonzero day number is converted; 0 is also what a failed
                        // conversion leaves, so the block is then skipped and later steps decide
                        // the result.
                        if (jDate != 0)
                        {
                            records.locals.julDate.Store(jDate);
                            // ConvertJulianDateValue receives the layout's 8-digit view and the
                            // stored Julian number along with the JulianToDate literal. The layout
                            // is read afterwards as YYYYMMDD, and gotDate is set without
                            // inspecting what was written.
                            _NS_SymphonyConductor._CL.ConvertJulianDateValue(records.dateLayout.dateLayout, records.locals.julDate, _NS_SymphonyConductor.Literals.JulianToDate, -8);
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    convertIndex = SysRoutines.f_instr(1, textVal, "D6");
                    // D6, DDMMYY. Since D6R and D6S also contain D6, this block runs for them too;
                    // their own blocks further down then overwrite year, month and day when their
                    // value tests true.
                    if (convertIndex != 0 || ((convertIndex = SysRoutines.f_instr(1, textVal, "D6R")) != 0))
                    {
                        DebugView.Write("Date Convert doing none reverse D6 date processing");

                        // Value text that cannot be turned into a decimal is logged and leaves
                        // d6Date at its cleared value, so the test below fails and gotDate stays
                        // unchanged.
                        try
                        {
                            records.locals.d6Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.d6Date)
                        {
                            // Two-digit years pivot at 50: 00 to 50 map to 2000 through 2050, and
                            // 51 to 99 map to 1951 through 1999. For example, 07 becomes 2007 and
                            // 83 becomes 1983.
                            if ((DecimalDesc)records.locals.d6Date.RelRange(5, 2) <= 50)
                                records.dateLayout.year.Store((DecimalDesc)records.locals.d6Date.RelRange(5, 2) + 2000);
                            else
                                records.dateLayout.year.Store((DecimalDesc)records.locals.d6Date.RelRange(5, 2) + 1900);

                            records.dateLayout.mon.Store((DecimalDesc)records.locals.d6Date.RelRange(3, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.d6Date.RelRange(1, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // D6R, YYMMDD: year from digits 1-2 with the same pivot at 50, month from 3-4,
                    // day from 5-6. It runs after the D6 block, so its fields win when both parse.
                    if (SysRoutines.f_instr(1, textVal, "D6R") != 0)
                    {
                        DebugView.Write("Date Convert doing reverse D6 date processing");

                        try
                        {
                            records.locals.reverseD6Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.reverseD6Date)
                        {
                            if ((DecimalDesc)records.locals.reverseD6Date.RelRange(1, 2) <= 50)
                                records.dateLayout.year.Store((DecimalDesc)records.locals.reverseD6Date.RelRange(1, 2) + 2000);
                            else
                                records.dateLayout.year.Store((DecimalDesc)records.locals.reverseD6Date.RelRange(1, 2) + 1900);

                            records.dateLayout.mon.Store((DecimalDesc)records.locals.reverseD6Date.RelRange(3, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.reverseD6Date.RelRange(5, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // D8, DDMMYYYY. D8R is excluded because it contains D8 and has its own
                    // YYYYMMDD block above. D8S is not excluded, so for D8S this block runs first
                    // and the D8S block below overwrites the fields.
                    if (SysRoutines.f_instr(1, textVal, "D8") != 0 && SysRoutines.f_instr(1, textVal, "D8R") == 0)
                    {
                        DebugView.Write("Date Convert doing none-reverse D8 date processing");

                        try
                        {
                            records.locals.d8Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.d8Date)
                        {
                            records.dateLayout.year.Store((DecimalDesc)records.locals.d8Date.RelRange(5, 4));
                            records.dateLayout.mon.Store((DecimalDesc)records.locals.d8Date.RelRange(3, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.d8Date.RelRange(1, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // A second pass for D6R, reached only when no block has set gotDate. It reads
                    // the value as DDMMYY, like the D6 block, but always adds 2000 to the year
                    // with no pivot.
                    if ((SysRoutines.f_instr(1, textVal, "D6R") != 0) && (structvar.convertflags.gotDate == false))
                    {
                        DebugView.Write("Date Convert doing none-reverse D6 date processing");

                        try
                        {
                            records.locals.fallbackD6Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.fallbackD6Date)
                        {
                            records.dateLayout.year.Store((DecimalDesc)records.locals.fallbackD6Date.RelRange(5, 2) + 2000);
                            records.dateLayout.mon.Store((DecimalDesc)records.locals.fallbackD6Date.RelRange(3, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.fallbackD6Date.RelRange(1, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // D8S, US MMDDYYYY: month from digits 1-2, day from 3-4, year from 5-8.
                    if (SysRoutines.f_instr(1, textVal, "D8S") != 0)
                    {
                        DebugView.Write("Date Convert doing none-reverse D8 US date processing");

                        try
                        {
                            records.locals.usD8Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.usD8Date)
                        {
                            records.dateLayout.year.Store((DecimalDesc)records.locals.usD8Date.RelRange(5, 4));
                            records.dateLayout.mon.Store((DecimalDesc)records.locals.usD8Date.RelRange(1, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.usD8Date.RelRange(3, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // D6S, US MMDDYY: month from digits 1-2, day from 3-4, and the two-digit year
                    // from 5-6 with the pivot at 50.
                    if (SysRoutines.f_instr(1, textVal, "D6S") != 0)
                    {
                        DebugView.Write("Date Convert doing none-reverse D6 US date processing");

                        try
                        {
                            records.locals.usD6Date.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)).CnvrtToDecimalDesc());
                        }
                        catch (Exception ex)
                        {
                            DebugView.Write("Value passed to converter (Date) :" + value.ToString() +
                            ": end value", true);
                            DebugView.WriteException(ex);
                        }

                        if (records.locals.usD6Date)
                        {
                            if ((DecimalDesc)records.locals.usD6Date.RelRange(5, 2) <= 50)
                                records.dateLayout.year.Store((DecimalDesc)records.locals.usD6Date.RelRange(5, 2) + 2000);
                            else
                                records.dateLayout.year.Store((DecimalDesc)records.locals.usD6Date.RelRange(5, 2) + 1900);
                            records.dateLayout.mon.Store((DecimalDesc)records.locals.usD6Date.RelRange(1, 2));
                            records.dateLayout.day.Store((DecimalDesc)records.locals.usD6Date.RelRange(3, 2));
                            structvar.convertflags.gotDate = true;
                        }
                    }

                    // NTD only affects the case where no date is found: with it, Convert returns
                    // null instead of today.
                    if (SysRoutines.f_instr(1, textVal, "NTD") != 0)
                        structvar.convertflags.defaultToToday = false;
                }

                // Reached with no parameter, or when no block succeeded. The value's text is
                // stored through the 8-character alpha view over the same bytes, so a value
                // already written as YYYYMMDD digits is read back by the decimal views unchanged.
                if (structvar.convertflags.gotDate == false)
                    records.dateLayout.dateLayouta.Store((VariantDesc)AlphaDesc.Cnvrt(System.Convert.ToString(value)));

                // When the layout tests true, its year, month and day sub-views are read as ints.
                if (records.dateLayout.dateLayout)
                {
                    structvar.convert.iYear = (int)records.dateLayout.year;
                    structvar.convert.iMon = (int)records.dateLayout.mon;
                    structvar.convert.iDay = (int)records.dateLayout.day;

                    // DateTime's constructor throws for out-of-range parts such as month 13, day
                    // 0, or day 31 in a 30-day month. The layout is then cleared so that the final
                    // check treats the value as missing, and today is used in the meantime.
                    try
                    {
                        structvar.convert.tmpDate = new DateTime(structvar.convert.iYear, structvar.convert.iMon, structvar.convert.iDay);
                    }
                    catch (Exception ex)
                    {
                        DebugView.Write("Value passed to converter (Date) :" + value.ToString() + ": end value", true);
                        DebugView.WriteException(ex);
                        records.dateLayout.dateLayout.Clear();
                        structvar.convert.tmpDate = DateTime.Today;
                    }
                }
                else
                    structvar.convert.tmpDate = DateTime.Today;

                DebugView.Write("Date Convert resulting date : " + structvar.convert.tmpDate.ToString());

                // Null is returned only when the layout is empty or was cleared and NTD has set
                // defaultToToday to false. Otherwise the result is a DateTime, which is today when
                // nothing parsed.
                if (!records.dateLayout.dateLayout && !structvar.convertflags.defaultToToday)
                    return null;
                else
                    return structvar.convert.tmpDate;
            }
            else
                return null;
        }

        /// <summary>
        /// Turns an edited DateTime back into a Synergy decimal. The date is first split into the
        /// YYYYMMDD layout, and the parameter then picks one output format, checked in the order J,
        /// D6R, D6, D8, D6S, D8S; the first match returns. With no parameter or no matching code,
        /// including D8R, the YYYYMMDD layout itself is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            structConverterBack structvar;
            structvar = new structConverterBack();
            ConvertBackRecords records = new ConvertBackRecords(ref structvar);

            // A null value returns the cleared 8-digit layout rather than null.
            if (value == null)
            {
                records.dateLayout.dateLayout.Clear();

                return (DecimalDesc)records.dateLayout.dateLayout.ValueCopy();
            }

            DebugView.Write("Date ConvertBack Value : " + value.ToString());
            if (targetType != null)
                DebugView.Write("Date ConvertBack Target type : " + targetType.ToString());

            if (parameter != null)
                DebugView.Write("Date ConvertBack Parameter : " + parameter.ToString());

            // Convert.ToDateTime is not wrapped in a try block, so a value it cannot convert
            // throws out of ConvertBack. The year, month and day are then stored into the YYYYMMDD
            // layout's sub-views.
            structvar.convertBack.tmpDate = System.Convert.ToDateTime(value);
            records.dateLayout.year.Store(structvar.convertBack.tmpDate.Year);
            records.dateLayout.mon.Store(structvar.convertBack.tmpDate.Month);
            records.dateLayout.day.Store(structvar.convertBack.tmpDate.Day);

            if (parameter != null)
            {
                AlphaDesc textVal = AlphaDesc.Cnvrt(parameter.ToString().ToUpper());

                // J takes precedence over every D code. The date is copied into the DDMMYYYY area
                // at bytes 8 to 15, ConvertJulianDateValue receives it with the DateToJulian
                // literal, and the number left in julDate is returned.
                if (SysRoutines.f_instr(1, textVal, "J") != 0)
                {
                    DebugView.Write("Date ConvertBack doing julian date processing");

                    records.dateLayout.nrDay.Store(records.dateLayout.day);
                    records.dateLayout.nrMon.Store(records.dateLayout.mon);
                    records.dateLayout.nrYear.Store(records.dateLayout.year);

                    _NS_SymphonyConductor._CL.ConvertJulianDateValue(records.dateLayout.nonRevDate, records.locals.julDate, _NS_SymphonyConductor.Literals.DateToJulian, VariantDesc.notPassedDecimal);
                    return (DecimalDesc)records.locals.julDate.ValueCopy();
                }

                // D6R is tested before D6 because a D6R parameter also contains D6. The output is
                // YYMMDD, using digits 3-4 of the four-digit year, so 1983 yields 83. Convert
                // reads this back with its pivot at 50, so only years 1951 through 2050 survive a
                // round trip unchanged.
                if (SysRoutines.f_instr(1, textVal, "D6R") != 0)
                {
                    DebugView.Write("Date ConvertBack doing YYMMDD date processing");

                    ((DecimalDesc)records.locals.reverseD6Date.RelRange(1, 2)).Store((DecimalDesc)records.dateLayout.year.RelRange(3, 2));
                    ((DecimalDesc)records.locals.reverseD6Date.RelRange(3, 2)).Store(records.dateLayout.mon);
                    ((DecimalDesc)records.locals.reverseD6Date.RelRange(5, 2)).Store(records.dateLayout.day);

                    return (DecimalDesc)records.locals.reverseD6Date.ValueCopy();
                }

                // D6, DDMMYY. D6S is excluded here so that it reaches its US block below.
                if (SysRoutines.f_instr(1, textVal, "D6") != 0 && SysRoutines.f_instr(1, textVal, "D6S") == 0)
                {
                    DebugView.Write("Date ConvertBack doing DDMMYY date processing");

                    ((DecimalDesc)records.locals.d6Date.RelRange(1, 2)).Store(records.dateLayout.day);
                    ((DecimalDesc)records.locals.d6Date.RelRange(3, 2)).Store(records.dateLayout.mon);
                    ((DecimalDesc)records.locals.d6Date.RelRange(5, 2)).Store((DecimalDesc)records.dateLayout.year.RelRange(3, 2));

                    return (DecimalDesc)records.locals.d6Date.ValueCopy();
                }

                // D8, DDMMYYYY, with D8R and D8S excluded. D8R has no block of its own and falls
                // through to the default YYYYMMDD layout, which is the digit order Convert's D8R
                // block reads.
                if (SysRoutines.f_instr(1, textVal, "D8") != 0 && SysRoutines.f_instr(1, textVal, "D8R") == 0 && SysRoutines.f_instr(1, textVal, "D8S") == 0)
                {
                    DebugView.Write("Date ConvertBack doing DDMMYYYY date processing");

                    ((DecimalDesc)records.locals.d8Date.RelRange(1, 2)).Store(records.dateLayout.day);
                    ((DecimalDesc)records.locals.d8Date.RelRange(3, 2)).Store(records.dateLayout.mon);
                    ((DecimalDesc)records.locals.d8Date.RelRange(5, 4)).Store(records.dateLayout.year);

                    return (DecimalDesc)records.locals.d8Date.ValueCopy();
                }

                // D6S, MMDDYY: month in digits 1-2, day in 3-4, and the last two year digits in
                // 5-6.
                if (SysRoutines.f_instr(1, textVal, "D6S") != 0)
                {
                    DebugView.Write("Date ConvertBack doing MMDDYY date processing");

                    ((DecimalDesc)records.locals.usD6Date.RelRange(3, 2)).Store(records.dateLayout.day);
                    ((DecimalDesc)records.locals.usD6Date.RelRange(1, 2)).Store(records.dateLayout.mon);
                    ((DecimalDesc)records.locals.usD6Date.RelRange(5, 2)).Store((DecimalDesc)records.dateLayout.year.RelRange(3, 2));

                    return (DecimalDesc)records.locals.usD6Date.ValueCopy();
                }

                // D8S, MMDDYYYY: month in digits 1-2, day in 3-4, and the full year in 5-8.
                if (SysRoutines.f_instr(1, textVal, "D8S") != 0)
                {
                    DebugView.Write("Date ConvertBack doing MMDDYYYY date processing");

                    ((DecimalDesc)records.locals.usD8Date.RelRange(3, 2)).Store(records.dateLayout.day);
                    ((DecimalDesc)records.locals.usD8Date.RelRange(1, 2)).Store(records.dateLayout.mon);
                    ((DecimalDesc)records.locals.usD8Date.RelRange(5, 4)).Store(records.dateLayout.year);

                    return (DecimalDesc)records.locals.usD8Date.ValueCopy();
                }
            }

            // Default when there is no parameter or no code matched: the YYYYMMDD layout, which is
            // the same digit order Convert reads when no format code matches.
            DebugView.Write(("Date Convert Default : " + SysRoutines.f_string((NumericParam)records.dateLayout.dateLayout)).ToString());
            return (DecimalDesc)records.dateLayout.dateLayout.ValueCopy();
        }

        /// <summary>
        /// Pairs the date-layout views and the scratch views over one structConverter. The fields
        /// are passed by ref, so both sets of views wrap the caller's struct fields rather than
        /// copies of them.
        /// </summary>
        private sealed class ConvertRecords
        {
            public ConvertDateLayout dateLayout;
            public ConvertLocals locals;

            public ConvertRecords(ref structConverter data)
            {
                dateLayout = new ConvertDateLayout(ref data.dateLayout);
                locals = new ConvertLocals(ref data.locals);
            }
        }

        /// <summary>
        /// Views over the 8-byte date layout: all 8 digits, the same 8 bytes as text, year at bytes
        /// 0-3, month at 4-5 and day at 6-7, so the number reads as YYYYMMDD. The constructor
        /// clears the layout before use.
        /// </summary>
        private sealed class ConvertDateLayout
        {
            public DecimalDesc dateLayout;
            public AlphaDesc dateLayouta;
            public DecimalDesc day;
            public DecimalDesc mon;
            public DecimalDesc year;

            public ConvertDateLayout(ref structdateLayout data)
            {
                // The descriptors below index from this pointer; each offset is a byte position
                // within structdateLayout.
                IntPtr pointer = SysUtil2.MakePtr<structdateLayout>(ref data);
                dateLayout = new DecimalDesc(pointer, 0, 8);
                dateLayouta = new AlphaDesc(pointer, 0, 8);
                day = new DecimalDesc(pointer, 6, 2);
                mon = new DecimalDesc(pointer, 4, 2);
                year = new DecimalDesc(pointer, 0, 4);
                dateLayout.Clear();
            }
        }

        /// <summary>
        /// One descriptor per Convert format, each in its own 8-byte slot of structConvertLocals;
        /// the 6-digit formats leave two bytes of their slot unused. All of them are cleared, so a
        /// format whose parse fails keeps its cleared value.
        /// </summary>
        private sealed class ConvertLocals
        {
            public DecimalDesc reverseD8Date;
            public DecimalDesc julDate;
            public DecimalDesc d6Date;
            public DecimalDesc reverseD6Date;
            public DecimalDesc d8Date;
            public DecimalDesc fallbackD6Date;
            public DecimalDesc usD8Date;
            public DecimalDesc usD6Date;

            public ConvertLocals(ref structConvertLocals data)
            {
                IntPtr pointer = SysUtil2.MakePtr<structConvertLocals>(ref data);
                reverseD8Date = new DecimalDesc(pointer, 0, 8);
                julDate = new DecimalDesc(pointer, 8, 6);
                d6Date = new DecimalDesc(pointer, 16, 6);
                reverseD6Date = new DecimalDesc(pointer, 24, 6);
                d8Date = new DecimalDesc(pointer, 32, 8);
                fallbackD6Date = new DecimalDesc(pointer, 40, 6);
                usD8Date = new DecimalDesc(pointer, 48, 8);
                usD6Date = new DecimalDesc(pointer, 56, 6);
                reverseD8Date.Clear();
                julDate.Clear();
                d6Date.Clear();
                reverseD6Date.Clear();
                d8Date.Clear();
                fallbackD6Date.Clear();
                usD8Date.Clear();
                usD6Date.Clear();
            }
        }

        /// <summary>
        /// Pairs ConvertBack's date views and its output scratch over one structConverterBack,
        /// passed by ref so that both wrap the caller's fields.
        /// </summary>
        private sealed class ConvertBackRecords
        {
            public ConvertBackDateLayout dateLayout;
            public ConvertBackLocals locals;

            public ConvertBackRecords(ref structConverterBack data)
            {
                dateLayout = new ConvertBackDateLayout(ref data.convertBack);
                locals = new ConvertBackLocals(ref data.locals);
            }
        }

        /// <summary>
        /// Views over structConvertBack: YYYYMMDD in bytes 0-7 (year 0-3, month 4-5, day 6-7) and a
        /// DDMMYYYY copy in bytes 8-15 (day 8-9, month 10-11, year 12-15) used on the Julian path.
        /// Both digit areas are cleared and tmpDate is reset; no descriptor reaches byte 16, so
        /// digit stores leave the DateTime untouched.
        /// </summary>
        private sealed class ConvertBackDateLayout
        {
            public DecimalDesc dateLayout;
            public DecimalDesc day;
            public DecimalDesc nrDay;
            public DecimalDesc mon;
            public DecimalDesc nrMon;
            public DecimalDesc year;
            public DecimalDesc nrYear;
            public DecimalDesc nonRevDate;

            public ConvertBackDateLayout(ref structConvertBack data)
            {
                IntPtr pointer = SysUtil2.MakePtr<structConvertBack>(ref data);
                dateLayout = new DecimalDesc(pointer, 0, 8);
                day = new DecimalDesc(pointer, 6, 2);
                nrDay = new DecimalDesc(pointer, 8, 2);
                mon = new DecimalDesc(pointer, 4, 2);
                nrMon = new DecimalDesc(pointer, 10, 2);
                year = new DecimalDesc(pointer, 0, 4);
                nrYear = new DecimalDesc(pointer, 12, 4);
                nonRevDate = new DecimalDesc(pointer, 8, 8);
                dateLayout.Clear();
                nonRevDate.Clear();
                data.tmpDate = default(DateTime);
            }
        }

        /// <summary>
        /// Output slots for ConvertBack, one per format at 8-byte steps, all starting cleared. Each
        /// branch of ConvertBack fills one of them and returns its ValueCopy.
        /// </summary>
        private sealed class ConvertBackLocals
        {
            public DecimalDesc julDate;
            public DecimalDesc reverseD6Date;
            public DecimalDesc d6Date;
            public DecimalDesc d8Date;
            public DecimalDesc usD6Date;
            public DecimalDesc usD8Date;

            public ConvertBackLocals(ref structConvertBackLocals data)
            {
                IntPtr pointer = SysUtil2.MakePtr<structConvertBackLocals>(ref data);
                julDate = new DecimalDesc(pointer, 0, 6);
                reverseD6Date = new DecimalDesc(pointer, 8, 6);
                d6Date = new DecimalDesc(pointer, 16, 6);
                d8Date = new DecimalDesc(pointer, 24, 8);
                usD6Date = new DecimalDesc(pointer, 32, 6);
                usD8Date = new DecimalDesc(pointer, 40, 8);
                julDate.Clear();
                reverseD6Date.Clear();
                d6Date.Clear();
                d8Date.Clear();
                usD6Date.Clear();
                usD8Date.Clear();
            }
        }
    }
}
