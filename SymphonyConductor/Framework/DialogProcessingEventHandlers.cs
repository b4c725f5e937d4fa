namespace Symphony.Conductor.Framework
{
	/// <summary>
	/// One call carries both a close request and a target visual state name, so handlers must check
	/// both.
	/// </summary>
	public delegate void ControlProcessingEventHandler(bool closeTheProgram, string toVisualStateName);
    /// <summary>
    /// Raised by a ViewModel to ask the ISupportController to close the program
    /// </summary>
    public delegate void CloseProcessingEventHandler();
    /// <summary>
    /// Raised by a ViewModel to ask the ISupportController if we can close the program now
    /// </summary>
    public delegate bool CheckProcessingEventHandler();
	
}
