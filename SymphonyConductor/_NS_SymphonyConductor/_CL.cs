/*
 * Converts in either direction between an 8-digit day-month-year decimal and a day count, choosing
 * the direction by i_type. For DateToJulian it reads io_d8 into the frame's date group, widens a
 * short value to four year digits, then computes the count with integer Gregorian arithmetic into
 * io_jd. For JulianToDate it checks the range of io_jd, rebuilds day, month and year in the group,
 * and writes io_d8 in the layout chosen by i_size. Out-of-range input yields zero in the output
 * argument, and any other i_type writes nothing.
 */
namespace _NS_SymphonyConductor
{
    using Synergex.SynergyDE;

    [global::System.Runtime.CompilerServices.CompilerGlobalScope]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Always)]
    public partial class _CL
    {
        [global::Synergex.SynergyDE.SynRoutineAttribute(md = 4226, nm = "ConvertJulianDateValue")]
        public static void ConvertJulianDateValue([global::System.Runtime.InteropServices.Optional][global::Synergex.SynergyDE.SynLoad(tp = 9)] global::Synergex.SynergyDE.DecimalDesc io_d8, [global::System.Runtime.InteropServices.Optional][global::Synergex.SynergyDE.SynLoad(tp = 9)] global::Synergex.SynergyDE.DecimalDesc io_jd, [global::System.Runtime.InteropServices.Optional][global::Synergex.SynergyDE.SynLoad(tp = 9)] global::Synergex.SynergyDE.DecimalDesc i_type, [global::System.Runtime.InteropServices.Optional][global::Synergex.SynergyDE.SynLoad(tp = 9)] global::Synergex.SynergyDE.DecimalDesc i_size)
        {
            int work;
            // default zeroes the frame; the scope constructor then overwrites the stack from its
            // initial image, and ms.data.dat reads and writes these same bytes.
            ConvertJulianDateValueFrame frame = default(ConvertJulianDateValueFrame);
            ConvertJulianDateValueScope ms = new ConvertJulianDateValueScope(ref frame);

            i_type.CheckReadorZero();
            if (i_type == Literals.DateToJulian)
            {
                io_d8.CheckReadorZero();
                if (io_d8 > Literals.DecimalZero)
                {
                    io_d8.CheckReadorZero();
                    ms.data.dat.value.Store(io_d8);

                    // Zero day digits mark a short value: multiplying by Hundred shifts it left
                    // two digits so day and month fill their slots and the short year lands in the
                    // year's first two digits, which then get Literals.Year1900 added.
                    if (ms.data.dat.day == Literals.DecimalZero)
                    {
                        DecimalDesc.op_MultiplicationAssignment(ms.data.dat.value, Literals.Hundred);
                        ms.data.dat.year.Store((DecimalDesc)ms.data.dat.year.AbsRange(1, 2)
                            + Literals.Year1900);
                        // If the last two digits of the resulting year are under
                        // Literals.CenturyCutoff, the century digits are incremented, moving the
                        // year into the next century.
                        if ((DecimalDesc)ms.data.dat.year.AbsRange(3, 4) < Literals.CenturyCutoff)
                        {
                            DecimalDesc century = (DecimalDesc)ms.data.dat.year.AbsRange(1, 2);
                            century++;
                            ((DecimalDesc)ms.data.dat.year.AbsRange(1, 2)).Store(century);
                        }
                    }

                    frame.stack.i_day = (int)ms.data.dat.day;
                    frame.stack.i_month = (int)ms.data.dat.month;
                    frame.stack.i_year = (int)ms.data.dat.year;
                    io_jd.CheckWrite();
                    // Integer division truncates toward zero, so (i_month - 14) / 12 is -1 for
                    // January and February and 0 otherwise, counting them as months of the prior
                    // year. Example: day 1, month 1, year 2000 gives 2483334 + 336 + 1 - 51 -
                    // 2447094 = 36526.
                    io_jd.Store(1461 * (frame.stack.i_year + (frame.stack.i_month - 14) / 12 + 4800) / 4
                        + 367 * (frame.stack.i_month - 12 * ((frame.stack.i_month - 14) / 12) - 2) / 12
                        + frame.stack.i_day
                        - 3 * ((frame.stack.i_year + (frame.stack.i_month - 14) / 12 + 4900) / 100) / 4
                        - 2447094);
                }
                else
                {
                    io_jd.CheckWrite();
                    // A zero or negative io_d8 produces a zero day count.
                    io_jd.Store(Literals.DecimalZero);
                }
            }
            else
            {
                i_type.CheckReadorZero();
                if (i_type == Literals.JulianToDate)
                {
                    io_jd.CheckReadorZero();
                    bool inRange = io_jd > Literals.DecimalZero;
                    if (inRange)
                    {
                        io_jd.CheckReadorZero();
                        // Only counts strictly between zero and Literals.JulianDayLimit are
                        // converted; any other count gives io_d8 zero.
                        inRange = inRange & io_jd < Literals.JulianDayLimit;
                    }

                    if (inRange)
                    {
                        // i_size is optional; when it is not passed the output defaults to size 6.
                        if (VariantDesc.CheckPassedObj(i_size) != 0)
                        {
                            i_size.CheckReadorZero();
                            frame.stack.size = i_size.ToSByte();
                        }
                        else
                            frame.stack.size = 6;

                        io_jd.CheckReadorZero();
                        // Adds Literals.JulianDayOffset and truncates to int before the inverse
                        // calculation.
                        frame.stack.short_jd = (int)(io_jd + Literals.JulianDayOffset);

                        // Inverse of the calculation above: temp2 counts centuries, temp_year
                        // gives the year within the century, temp_month a March-based month index,
                        // and temp1 is reused for the remaining days and finally for temp_month /
                        // 11, which carries January and February into the following year.
                        frame.stack.temp1 = frame.stack.short_jd + 68569;
                        frame.stack.temp2 = 4 * frame.stack.temp1 / 146097;
                        work = frame.stack.temp1 - (146097 * frame.stack.temp2 + 3) / 4;
                        frame.stack.temp1 = work;
                        frame.stack.temp_year = 4000 * (frame.stack.temp1 + 1) / 1461001;
                        work = frame.stack.temp1 + (31 - 1461 * frame.stack.temp_year / 4);
                        frame.stack.temp1 = work;
                        frame.stack.temp_month = 80 * frame.stack.temp1 / 2447;
                        // The results go into the date group slices, so value then holds the date
                        // as day, month and year digits.
                        ms.data.dat.day.Store(frame.stack.temp1 - 2447 * frame.stack.temp_month / 80);
                        frame.stack.temp1 = frame.stack.temp_month / 11;
                        ms.data.dat.month.Store(frame.stack.temp_month - 12 * frame.stack.temp1 + 2);
                        ms.data.dat.year.Store(100 * (frame.stack.temp2 - 49) + frame.stack.temp_year + frame.stack.temp1);

                        io_d8.CheckWrite();
                        // io_d8 is cleared first, so any size other than 6, 8, -6 or -8 leaves it
                        // cleared.
                        io_d8.Clear();
                        switch (frame.stack.size)
                        {
                            // Size 6 takes digits 1-4 (day and month) times Hundred plus digits
                            // 7-8 (the last two year digits); for example 15032024 becomes 150324.
                            case 6:
                                io_d8.CheckWrite();
                                ((DecimalDesc)io_d8.AbsRange(1, 6))
                                    .Store((DecimalDesc)ms.data.dat.value.AbsRange(1, 4) * Literals.Hundred
                                        + (DecimalDesc)ms.data.dat.value.AbsRange(7, 8));
                                break;
                            // Size 8 copies the day-month-year value unchanged.
                            case 8:
                                io_d8.CheckWrite();
                                io_d8.Store(ms.data.dat.value);
                                break;
                            // Negative sizes reverse the order to year, month, day; for example
                            // year 2024, month 3, day 15 becomes 20240315.
                            case -8:
                            case -6:
                                io_d8.CheckWrite();
                                io_d8.Store(ms.data.dat.year * Literals.TenThousand + ms.data.dat.month * Literals.Hundred + ms.data.dat.day);
                                break;
                        }
                    }
                    else
                    {
                        io_d8.CheckWrite();
                        io_d8.Store(Literals.DecimalZero);
                    }
                }
            }
        }
    }
}
