using System;
using System.Collections.Generic;
using System.Threading;
using Symphony.Core;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony.Core
{
    /// <summary>
    ///     Class for handling server tracing information for the web API service.
    /// </summary>
    public class Tracing
    {
        #region Fields

        private static Tracing mTraceInstance;
        private String mClientID;
        private List<String> mTraceList;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Creates the shared instance on first use. If threads race, CompareExchange keeps only
        /// the first instance stored.
        /// </summary>
        public static Tracing TraceInstance
        {
            get
            {
                if (mTraceInstance == null)
                {
                    Interlocked.CompareExchange(ref mTraceInstance, new Tracing(), null);
                }

                return mTraceInstance;
            }
        }

        /// <summary>
        ///     Gets or sets a reference to the client ID associated with the web request.
        /// </summary>
        internal String ClientID
        {
            get { return mClientID; }
            set { mClientID = value; }
        }

        /// <summary>
        ///     Constructor to initialize empty tracing strings.
        /// </summary>
        public Tracing()
        {
            mTraceList = new List<String>();
        }

        /// <summary>
        ///     Gets or sets the list of strings containing the server tracing.
        /// </summary>
        public List<String> TraceList
        {
            get { return mTraceList; }
            set { mTraceList = value; }
        }

        /// <summary>
        ///     Method writing a message as a debug view and adding to the collection of tracing messages.
        /// </summary>
        /// <param name="message">Message to add to the debug and trace logs.</param>
        public void Write(String message)
        {
            // Each message gets a timestamped line in TraceList and also goes to DebugView.
            ConfigureTraceLine(mTraceList, message);
            DebugView.Write(message);
        }

        /// <summary>
        ///     Method writing a message as a debug view and adding to the collection of tracing messages.
        /// </summary>
        /// <param name="message">Message to log to the debugger and trace.</param>
        /// <param name="doAlways">Write message even when debugger is not enabled.</param>
        public void Write(String message, Boolean doAlways)
        {
            ConfigureTraceLine(mTraceList, message);
            DebugView.Write(message, doAlways);
        }

        /// <summary>
        /// Walks the whole inner-exception chain. Every exception goes to DebugView, but only stack
        /// traces reach the trace list, with ampersands turned into spaces.
        /// </summary>
        public void WriteException(Exception ex)
        {
            while (ex != null)
            {
                DebugView.WriteException(ex);
                if (ex.StackTrace != null)
                {
                    String stack = ex.StackTrace.ToString().Replace("&", " ");
                    ConfigureTraceLine(mTraceList, stack);
                }
                ex = ex.InnerException;
            }
        }

        /// <summary>
        ///     Format the date time value into a string for tracing.
        /// </summary>
        /// <param name="connector">DBConnector object with current GUID for connection ID.</param>
        /// <returns>String for a trace message.</returns>
        public String FormatDateTime(DBConnector connector)
        {
            return String.Format("connection ID {0} : {1}", connector.ClientGUID, FormatDateTimeNoID);
        }

        /// <summary>
        ///     Format the date time value into a string for tracing.
        /// </summary>
        /// <returns>String for a trace message.</returns>
        public static String FormatDateTimeNoID
        {
            get
            {
                #region Local Variables

                String synDateTime;

                #endregion

                // Expects at least 20 digits: year at 0–3, month 4–5, day 6–7, hours, minutes and
                // seconds at 8–13, fraction at 14–19. Decimal.Parse drops leading zeros, so 09
                // prints as 9. Fewer digits make Substring throw.
                synDateTime = SysRoutines.f_datetime(VariantDesc.notPassedDecimal).ToString();
                return String.Format(
                    "ThreadID=\"{0}\" Date=\"{1}/{2}/{3}\" Time=\"{4}:{5}:{6}\" Split=\"{7}\"",
                    Thread.CurrentThread.ManagedThreadId,
                    Decimal.Parse(synDateTime.Substring(6, 2)), Decimal.Parse(synDateTime.Substring(4, 2)), Decimal.Parse(synDateTime.Substring(0, 4)),
                    Decimal.Parse(synDateTime.Substring(8, 2)), Decimal.Parse(synDateTime.Substring(10, 2)),
                    Decimal.Parse(synDateTime.Substring(12, 2)), Decimal.Parse(synDateTime.Substring(14, 6)));
            }
        }

        /// <summary>
        ///     Format and add the new string to the list of traced output.
        /// </summary>
        /// <remarks>Add date time and split time to log.</remarks>
        /// <param name="traceCollection">List of strings containing trace output.</param>
        /// <param name="message">String message to append to the end of the trace list.</param>
        public void ConfigureTraceLine(List<String> traceCollection, String message)
        {
            // Locking the list itself serializes concurrent adds from different threads.
            lock (traceCollection)
                traceCollection.Add(FormatDateTimeNoID + " Message=\"" + message + "\"");
            // Whatever list is passed in becomes the instance's trace list.
            mTraceList = traceCollection;
        }

        /// <summary>
        ///     Write message to the server log file. Retry the write a number of times before failing.
        /// </summary>
        /// <param name="message">Message to be written to the server log file.</param>
        public static void WriteToServerLog(String message)
        {
            #region Local Variables

            // The counter is tested before it is incremented, so a persistent failure makes 12
            // attempts with 11 sleeps between them.
            const Int32 cMAX_COUNT = 10;

            Int32 xcbLogNam = 0;
            // The translation of TMP lands in this 1000-blank buffer. f_atrim removes the padding
            // before the file name is appended.
            AlphaDesc tmpFolder = AlphaDesc.Cnvrt(new String(' ', 1000));

            Int32 iTryCounter = 0;
            Int32 hndlLog = 0;

            #endregion

            while (true)
            {
                try
                {
                    SysRoutines.s_getlog("TMP", tmpFolder, IntegerDesc.WrapDesc(ref xcbLogNam));
                    hndlLog = 0;
                    // Mode a appends to tx_log.txt in the TMP folder instead of overwriting it.
                    SysRoutines.ioopen(IntegerDesc.WrapDesc(ref hndlLog), AlphaDesc.Cnvrt("a"), SysRoutines.f_atrim(tmpFolder) + @"\tx_log.txt");

                    //Write message to the file.
                    SysRoutines.iowrites(hndlLog, AlphaDesc.Cnvrt(
                        FormatDateTimeNoID
                        + " Message=\"" + message + "\""
                        ));

                    break;
                }
                catch (Exception)
                {
                    if (iTryCounter > cMAX_COUNT)
                    {
                        // After the last retry the error is swallowed and the message is lost
                        // without notice.
                        break;
                    }

                    SysRoutines.Sleep(Literals.ImpliedDecimalLiteral101);
                    iTryCounter++;
                }
                finally
                {
                    // Runs after every attempt, success or failure, so each retry reopens the file
                    // on a fresh channel.
                    if (hndlLog != 0 && SysRoutines.f_chopen(IntegerDesc.WrapDesc(ref hndlLog)) != 0)
                    {
                        SysRoutines.ioclose(hndlLog);
                    }

                    hndlLog = 0;
                }
            }
        }
        #endregion Properties
    }
}
