namespace Symphony.Conductor.Framework
{
	/// <summary>
	/// Raised by a ViewModelBase derived ViewModel to request a message box or raise some form of action by the view controller.
	/// </summary>
	public delegate void MessageListnerEventHandler(object component, string requestCode, object requestData );
}
