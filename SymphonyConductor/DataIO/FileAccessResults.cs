using Synergex.SynergyDE;

namespace Symphony.Conductor.DataIO
{
	/// <summary>
	/// These are the standardized access exceptions as determined by the Core wrapper code.
	/// </summary>
	public enum FileAccessResults
	{
		/// <summary>
		/// Success is the first member, so a default or zero-valued result reads as Success.
		/// </summary>
		Success,
		RecordNotFound,
		DuplicateKeyEncountered,
		NoCurrentRecordLocked,
		EndOFDataFile,
		RecordIsLocked,
		UnknownError,
		IncompatibleCallForOpenMode,
		RecordDataNotSame
	}
}
