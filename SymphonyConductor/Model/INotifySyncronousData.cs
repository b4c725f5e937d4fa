using System.Windows;

namespace Symphony.Conductor.Model
{
	/// <summary>
	/// Implemented by models that raise SyncDataChanged with the name of the changed field.
	/// </summary>
	public interface INotifySyncData
	{
        /// <summary>
        /// The event used to raise the notification
        /// </summary>
        event SyncDataChangedEventHandler SyncDataChanged;
	}
	
}
