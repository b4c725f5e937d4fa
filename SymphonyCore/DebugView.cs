using System;
using Symphony.Core.Interface;
using System.Diagnostics;

namespace Symphony.Core
{
	/// <summary>
	/// This class is a simplified interface to a registered debug logging instance.
	/// Embed a call to DebugView.Write in your code, and a debug message is written only if the registered logging instance has logging enabled.
	/// Calling DebugView.Write with doAlways set writes the message whenever a logging instance is registered.
	/// </summary>
	public class DebugView
	{
		#region Members

		/// <summary>
		/// These statics are process-wide. The enabled flag is read from the instance once and
		/// cached until RegisterDebugLogging is called again.
		/// </summary>
		static bool mShowDebugInfo;
		static bool mDebugSwitchChecked;
		static IDebugLogging mDebugInstance;
		
		#endregion

		#region Public Members

		/// <summary>
		/// Logs message
		/// </summary>
		/// <param name="debugString">The string to log</param>
		public static void Write(string debugString)
		{
			DebugView.Write(debugString, false);
		}

		/// <summary>
		/// Logs message
		/// </summary>
		/// <param name="debugString">The string to log</param>
		/// <param name="doAlways">If true do debug traces regardless of whether logging is enabled</param>
		public static void Write(string debugString, bool doAlways)
		{
			// If the debug switch has not been checked yet, ask the logging instance once
			if (!mDebugSwitchChecked)
			{
				if (mDebugInstance != null)
				{
					mShowDebugInfo = mDebugInstance.IsLoggingEnabled();
				}

				// Marked as checked even when no instance is registered; registering later clears
				// the mark so the flag is read then.
				mDebugSwitchChecked = true;
			}

			// Equivalent to mShowDebugInfo || doAlways; nothing is written while no instance is
			// registered.
			if (mDebugInstance != null && (mShowDebugInfo == true || (!mShowDebugInfo && doAlways)))
			{ 
				mDebugInstance.LogMessage(debugString);
			}
		}

		/// <summary>
		/// Logs exception
		/// </summary>
		/// <param name="exp">The exception</param>
		public static void WriteException(Exception exp)
		{
			if (mDebugInstance != null)
			{
				mDebugInstance.LogException(exp);
			}
		}

		/// <summary>
		/// Logs to event log
		/// </summary>
		/// <param name="outputString">The string to log</param>
		public static void WriteToEventLog(string[] outputString)
		{
			if (mDebugInstance != null)
			{
				mDebugInstance.WriteToEventLog(outputString);
			}
		}

		/// <summary>
		/// Registers advanced logging callback.
		/// </summary>
		/// <param name="debugInstance">Debug instance to use for logging.</param>
		public static void RegisterDebugLogging(IDebugLogging debugInstance)
		{
			mDebugInstance = debugInstance;
			// Forces the next Write to query IsLoggingEnabled on the new instance.
			mDebugSwitchChecked = false;
		}

		#endregion
	}
}
