/*
 * Callback carrying the name of a field whose synchronized data changed.
 */
namespace Symphony.Conductor.Model
{
	public delegate void SyncDataChangedEventHandler(string fieldName);
	
}
