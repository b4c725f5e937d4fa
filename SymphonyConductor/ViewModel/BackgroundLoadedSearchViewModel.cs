/*
 * Runs the inherited search on a background dispatcher and reports progress through SearchStatus.
 * The search and WPF's reads of ResultsTable are guarded by the same lock object, so results can
 * fill in while the grid stays bound.
 */
using System.Windows.Data;
using Symphony.Conductor.Commands;
using Symphony.Conductor.Model;
using Symphony.Conductor.Utility;
using Symphony.Core;

namespace Symphony.Conductor.ViewModel
{
	/// <summary>
	/// A SearchViewModel that runs the search request on a background dispatcher, so the UI stays live while results load
	/// </summary>
	public class BackgroundLoadedSearchViewModel : SearchViewModel
	{
		/// <summary>
		/// Allocated once per view model and used for every search it runs.
		/// </summary>
		private BackgroundDispatcher mDispatcher;
		private readonly object mResultsLock = new object();

		public BackgroundLoadedSearchViewModel(DataObjectBase criteria, DataObjectBase result)
			: base(criteria, result)
		{
			this.mDispatcher = BackgroundDispatcher.AllocateDispatcher();
			this.Search = new SearchRequestCommand(this);
			// WPF takes mResultsLock whenever it reads ResultsTable. The background search holds
			// the same lock, so the two never overlap.
			BindingOperations.EnableCollectionSynchronization(this.ResultsTable, this.mResultsLock);
		}

		private ThreadStatusIndicator mSearchStatus;
		/// <summary>
		/// State of the background search
		/// </summary>
		public ThreadStatusIndicator SearchStatus
		{
			get { return this.mSearchStatus; }
			set
			{
				this.mSearchStatus = value;
				this.RaisePropertyChanged("SearchStatus");
			}
		}

		/// <summary>
		/// Declared with new, so it hides the base method. A call made through a SearchViewModel
		/// reference still runs the base search synchronously.
		/// </summary>
		public new void ProcessSearchRequest()
		{
			DebugView.Write("BackgroundLoadedSearchViewModel: Search request on the background dispatcher");
			// Set to Active before dispatching. The continuation sets Completed when the task has
			// no exception and Canceled when it has one.
			this.SearchStatus = ThreadStatusIndicator.Active;
			this.mDispatcher.Dispatch(() => { lock (this.mResultsLock) base.ProcessSearchRequest(); })
				.ContinueWith(task => this.SearchStatus = task.Exception == null ? ThreadStatusIndicator.Completed : ThreadStatusIndicator.Canceled);
		}
	}
}
