using Synergex.SynergyDE;

namespace Symphony.Conductor.DataIO
{
	/// <summary>
	/// In .NET the open mode for a file controls the method of access to the file and the getting/releasing of lock at the file access level.
	/// In Synergy we have separate open modes for access and locking.
	/// </summary>
	public enum FileOpenMode :int
	{
		/// <summary>
		/// Values count from zero in declared order, so adding a member anywhere but the end shifts
		/// every later value.
		/// </summary>
		Input,
		Update,
		InputIndexed,
		UpdateIndexed,
		InputSequential,
		OutputSequential,
		AppendSequential,
		InputRelative,
		UpdateRelative
	}
	
}
