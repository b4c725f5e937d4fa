namespace Symphony.Conductor.Framework
{
	/// <summary>
	/// Service Listener Name tags
	/// </summary>
	public enum ViewModelMessages
	{
        PerformAction,
        CloseApp,
        CloseAppRegardless
	}

    /// <summary>
    /// Used in various SymphonySorter and CollectionViewSource items.
    /// </summary>
    public enum SynergySortOrder
    {
        Ascending,
        Descending,
        /// <summary>
        /// The aliases share their values: SDE_SORTORD_ASCEND equals Ascending (0) and
        /// SDE_SORTORD_DESCEND equals Descending (1).
        /// </summary>
        SDE_SORTORD_ASCEND = Ascending,
        SDE_SORTORD_DESCEND = Descending
    }
}
