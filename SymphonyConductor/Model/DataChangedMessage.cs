namespace Symphony.Conductor.Model
{
	/// <summary>
	/// Carries a changed field and its record through validation, and the result back
	/// </summary>
	public class DataChangedMessage
	{
		/// <summary>
		/// Reset to a valid state for the given field and record
		/// </summary>
		/// <param name="fieldInformation">field being validated</param>
		/// <param name="synergyRecord">record holding the field</param>
		public void ReNew(BaseFieldInformation fieldInformation, string synergyRecord)
		{
			// One message is reused for each validation of a data object. Every field starts from
			// OK with an empty reason instead of the previous field's result.
			FieldInformation = fieldInformation;
			SynergyRecord = synergyRecord;
			ValidationState = DataValidationState.OK;
			FailReason = "";
		}

		public BaseFieldInformation FieldInformation { get; private set; }

		public string SynergyRecord { get; private set; }

		public DataValidationState ValidationState { get; set; }

		public string FailReason { get; set; } = "";
	}
}
