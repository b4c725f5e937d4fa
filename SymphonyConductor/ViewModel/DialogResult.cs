namespace Symphony.Conductor.ViewModel
{
	/// <summary>
	/// Indicating that the path to the DialogView image raised by the DialogView.
	/// </summary>
	public enum DialogIcon
	{
		Question,
		Exclamation,
		Stop,
		Error,
		Warning
	}

	/// <summary>
	/// The result of the DialogView modal dialog.
	/// </summary>
	public enum DialogResult
	{
		/// <summary>
		/// Names overlap MessageResponse but the order differs and Retry has no match there, so
		/// convert by name.
		/// </summary>
		OK,
		Yes,
		No,
		Retry,
		Cancel
	}

	/// <summary>
	/// Indicating the kind of buttons to be displayed on the dialog.
	/// </summary>
	public enum DialogStyle
	{
		OK,
		YesNo,
		RetryCancel
	}
}
