#define DEBUG
using Symphony.Core.Interface;
using Synergex.SynergyDE;
using System;
using System.Diagnostics;

namespace Symphony.ConductorWPF
{
    #region DebugLogging Class ******************************************************
    /// <summary>
    /// Debug sink registered by the bridge server; writes go to the debugger output and, for
    /// exceptions, the Windows Application event log.
    /// </summary>
    public class DebugLogging : IDebugLogging
    {
        #region Methods *********************************************************
        /// <summary>
        /// True only when SYMPHONY_DEBUG_VIEW is exactly "1"; unset, "true" or " 1" all count as
        /// off.
        /// </summary>
        public bool IsLoggingEnabled()
        {
            var val = Environment.GetEnvironmentVariable("SYMPHONY_DEBUG_VIEW");
            if (val == "1")
            {
                return true;
            }
            return false;
        }

        public void LogMessage(string logMessage)
        {
            // The #define DEBUG at the top of this file keeps these Debug.WriteLine calls compiled
            // in, even in a release build.
            System.Diagnostics.Debug.WriteLine(logMessage);
        }

        public void LogException(Exception exceptionObject)
        {
            long err = SysRoutines.f_syserr();
            System.Diagnostics.Debug.WriteLine("SYSERR: " + SysRoutines.f_string(err));
            System.Diagnostics.Debug.WriteLine(exceptionObject.Message);
            if (exceptionObject.StackTrace != null)
            {
                System.Diagnostics.Debug.WriteLine(exceptionObject.StackTrace.ToString());
            }

            // The next lines write the exception to the event log
            string sSource = "dbr";                    //Your local NT Event Viewer Source
            string sLog = "Application";               //Your local NT Event Log.

            try
            {
                if (!EventLog.SourceExists(sSource))
                    EventLog.CreateEventSource(sSource, sLog);
            }
            catch (System.Security.SecurityException)
            {
                return; // not allowed to check or create the source: skip the event log
            }

            // Message and stack trace go in as two separate Error entries under source "dbr".
            EventLog.WriteEntry(sSource, exceptionObject.Message, EventLogEntryType.Error);

            if (exceptionObject.StackTrace != null)
                EventLog.WriteEntry(sSource, exceptionObject.StackTrace.ToString(),EventLogEntryType.Error );
        }

        public void WriteToEventLog(string[] outputString)
        {
            // The next lines write the output strings to the event log
            string sSource = "dbr";                    //Your local NT Event Viewer Source
            string sLog = "Application";               //Your local NT Event Log.

            try
            {
                if (!EventLog.SourceExists(sSource))
                    EventLog.CreateEventSource(sSource, sLog);
            }
            catch (System.Security.SecurityException)
            {
                return; // not allowed to check or create the source: skip the event log
            }

            int iIndex;
            int iMax = outputString.Length;
            // The counter runs from 1, hence the iIndex-1; each string becomes its own Error
            // entry, in array order, and an empty array writes nothing.
            for (iIndex = 1; iIndex <= iMax; iIndex++ )
                EventLog.WriteEntry(sSource, outputString[iIndex-1], EventLogEntryType.Error);
        }



        #endregion
    }
    #endregion
}
