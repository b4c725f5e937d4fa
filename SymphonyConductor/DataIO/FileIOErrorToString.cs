/*
 * Turns a FileIO object's last status into display text: five known statuses map to localized
 * resource strings, and any other status falls back to the Synergy runtime's message for the
 * object's last Synergy error.
 */
using System.Runtime.InteropServices;
using Synergex.SynergyDE;
using Symphony.Conductor.Properties;

namespace Symphony.Conductor.DataIO
{
	#region FileIOErrorToString
	/// <summary>
	/// translates Synergy FILE I/O error into a string
	/// </summary>
	public static class FileIOErrorToString
	{
		#region Public Member Functions

		/// <summary>
		/// convert last Synergy error to text
		/// </summary>
		/// <param name="ioObject">io object</param>
		/// <returns>corresponding text</returns>
		public static string ErrorText(
			[In()]
			FileIO ioObject)
		{
			string returnVal;
			// Read the status once so every comparison below tests the same value.
			FileAccessResults status = ioObject.IOStatus;

			if (status == FileAccessResults.RecordNotFound)
			{
				returnVal = Resources.FileIORecordNotFound;
			}
			else if (status == FileAccessResults.DuplicateKeyEncountered)
			{
				returnVal = Resources.FileIODuplicateKey;
			}
			else if (status == FileAccessResults.NoCurrentRecordLocked)
			{
				returnVal = Resources.FileIONoRecordLocked;
			}
			else if (status == FileAccessResults.EndOFDataFile)
			{
				returnVal = Resources.FileIOEndOfFile;
			}
			else if (status == FileAccessResults.RecordIsLocked)
			{
				returnVal = Resources.FileIORecordLocked;
			}
			else
			{
				// Fallback for statuses without a resource string: s_ertxt writes the runtime's
				// text for LastSynergyError into a 500-character buffer, and the cast turns it
				// into a .NET string.
				AlphaDesc tmpTxt = new AlphaDesc(500);
				SysRoutines.s_ertxt(ioObject.LastSynergyError, tmpTxt);
				returnVal = (string)(tmpTxt);
			}

			return (returnVal);
		}

		#endregion
	}
	#endregion
}
