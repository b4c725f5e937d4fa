using System.Runtime.InteropServices;
using Synergex.SynergyDE;

namespace Symphony.Conductor.Model
{
	#region DataCompleteMessage
	/// <summary>
	/// data complete message
	/// </summary>
	public class DataCompleteMessage
	{
		#region Properties

		/// <summary>
		/// synergy record
		/// </summary>
		private string mSynergyRecord;

		/// <summary>
		/// validation state
		/// </summary>
		private DataValidationState mValidationState;

		/// <summary>
		/// fail reason
		/// </summary>
		private string mFailReason;

		#endregion

		#region Public Member Functions

		/// <summary>
		/// default constructor
		/// </summary>
		public DataCompleteMessage()
		{
			// SynergyRecord stays null with this constructor.
			this.mFailReason = "";
			this.mValidationState = DataValidationState.OK;
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="dataObject">data object</param>
		public DataCompleteMessage(
			[In()]
			DataObjectBase dataObject)
		{
			// dataObject must not be null. The record is read once here, so later changes to
			// dataObject are not seen.
			this.mSynergyRecord = dataObject.SynergyRecord;
			this.mFailReason = "";
			this.mValidationState = DataValidationState.OK;
		}

		/// <summary>
		/// Synergy Record
		/// </summary>
		public string SynergyRecord
		{
			get { return (this.mSynergyRecord); }
		}

		/// <summary>
		/// fail reason
		/// </summary>
		public string FailReason
		{
			get
			{
				return this.mFailReason;
			}

			[param: In()]
			set
			{
				// Stored with trailing blanks trimmed by the Synergy conversion, so the getter can
				// return shorter text than was assigned.
				this.mFailReason = SysRoutines.f_atrim(AlphaDesc.Cnvrt(value)).ToString();
			}
		}

		public DataValidationState ValidationState
		{
			get
			{
				return this.mValidationState;
			}

			[param: In()]
			set
			{
				this.mValidationState = value;
			}
		}

		#endregion
	}
	#endregion
}
