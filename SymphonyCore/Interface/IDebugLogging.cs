using System;

namespace Symphony.Core.Interface
{
	/// <summary>
	/// Interface IDebugLogging
	/// </summary>
	public interface IDebugLogging
	{
		/// <summary>
		/// Determines if logging is enabled.
		/// </summary>
		/// <returns>true if yes, false otherwise</returns>
		bool IsLoggingEnabled();

		/// <summary>
		/// Logs message.
		/// </summary>
		/// <param name="message">The message to log.</param>
		void LogMessage(string message);

		/// <summary>
		/// Logs exception.
		/// </summary>
		/// <param name="exceptionObject">The exception object to log.</param>
		void LogException(Exception exceptionObject);

		/// <summary>
		/// Writes to event log.
		/// </summary>
		/// <param name="outputString">The output string.</param>
		void WriteToEventLog(string[] outputString);
	}
}
