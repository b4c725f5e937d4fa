namespace Symphony.Conductor.ViewModel
{
    /// <summary>
    /// Expresses the level of program control implied
    /// </summary>
    public enum ProgramMode
    {
        /// <summary>
        /// keyEntry is the zero value, so an unset ProgramMode reads as keyEntry.
        /// </summary>
        keyEntry,
        Add,
        Remove,
        Modify,
        Enquiry,
        Lookup,
        Drill
    };
    /// <summary>
    /// Used to indicate the how you got to a state. I.E. set by the thing that set the state.
    /// </summary>
    public enum NavigationStateReason
    {
        NewState,
        StateCompleted,
        StateCanceled
    };

    /// <summary>
    /// Used to indicate the how you you want items to be loaded into the collection
    /// </summary>
    public enum SearchLoadType
    {
        All,
        Individual,
    };

    /// <summary>
    /// Inactive is the zero value and so the status before any other is set.
    /// </summary>
    public enum ThreadStatusIndicator
    {
        Inactive,
        Active,
        Completed,
        Canceled
    }
}
