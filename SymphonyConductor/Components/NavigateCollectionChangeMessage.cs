using Symphony.Conductor.Model;

namespace Symphony.Conductor.Components
{
	/// <summary>
	/// Passed to the Before/AfterNavigate events of a NavigateCollection
	/// </summary>
	public class NavigateCollectionChangeMessage
	{
		private DataObjectBase mDataObject;
		private bool mCancelRequest;

		public NavigateCollectionChangeMessage(DataObjectBase dataObject)
		{
			this.mDataObject = dataObject;
			// Every message starts uncancelled; only a BeforeNavigate handler's change to it is
			// acted on.
			this.mCancelRequest = false;
		}

		/// <summary>
		/// The current item of the collection (null when there is none yet)
		/// </summary>
		public DataObjectBase DataObject
		{
			get { return mDataObject; }
		}

		/// <summary>
		/// Set by a BeforeNavigate handler to stop the navigation
		/// </summary>
		public bool CancelRequest
		{
			get { return mCancelRequest; }
			set { mCancelRequest = value; }
		}
	}
}
