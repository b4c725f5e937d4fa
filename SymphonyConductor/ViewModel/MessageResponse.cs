namespace Symphony.Conductor.ViewModel
{
	/// <summary>
	/// Indicating the kind of buttons to be displayed on the dialog.
	/// </summary>
	public enum MessageRequest
	{
		/// <summary>
		/// YesNoCancel has no DialogStyle counterpart, so these two enums do not map one to one.
		/// </summary>
		OK,
		YesNo,
		YesNoCancel
	}

	/// <summary>
	/// The result of the DialogView modal dialog.
	/// </summary>
	public enum MessageResponse
	{
		OK,
		Yes,
		No,
		Cancel
	}
	
}
