namespace Symphony.Conductor.Model
{
	/// <summary>
	/// Express the summery validation status for a control
	/// </summary>
	public enum DataValidationState
	{
		OK,
        Warning,
		Error
	};

    /// <summary>
    /// Expresss the degree to which change notifictions on DataObjects will be active
    /// </summary>
    public enum DataObjectNotificationState
    {
        /// <summary>
        /// RaiseEvents is the first member, so it is the default value.
        /// </summary>
        RaiseEvents,
        NoNotification,
        SupressEvents,
    }
}
