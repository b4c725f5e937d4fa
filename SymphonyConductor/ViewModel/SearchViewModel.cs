/*
 * Drives a search screen: it holds the criteria object, an observable results table and the
 * search, select and quit commands. ProcessSearchRequest empties the table and raises
 * SearchRequest so a subscriber can fill it, and an empty outcome marks the criteria invalid.
 * Assigning CurrentResultItem notifies listeners and refreshes the select command, and
 * ExecuteItemSelected hands that item on through ItemSelected. Both selecting and quitting reset
 * the criteria and clear the table, leaving the model ready for the next search.
 */
using Symphony.Conductor.Commands;
using Symphony.Conductor.Model;
using static Symphony.Conductor.Static.ThreadSafe;
using Symphony.Core;
using System.Collections.ObjectModel;

namespace Symphony.Conductor.ViewModel
{
	public class SearchViewModel : BaseViewModel
	{
		#region Properties

		//-----------------------------------
		// Commands
		//-----------------------------------
		private SearchRequestCommand mSearch;
		public SearchRequestCommand Search
		{
			get { return this.mSearch; }
			set { this.mSearch = value; }
		}

		private SearchSelectCommand mSelectItem;
		public SearchSelectCommand SelectItem
		{
			get { return this.mSelectItem; }
			set { this.mSelectItem = value; }
		}

		/// <summary>
		/// Plain value with no change notification; ExecuteItemSelected passes it, not
		/// ResultTableIndex, to ItemSelected subscribers.
		/// </summary>
		private int mSelectIndex;
		public int SelectIndex
		{
			get { return this.mSelectIndex; }
			set { this.mSelectIndex = value; }
		}

		private GenericCommand mQuitSearch;
		public GenericCommand QuitSearch
		{
			get { return this.mQuitSearch; }
			set { this.mQuitSearch = value; }
		}

		//-----------------------------------
		// Data Collections
		//-----------------------------------
		private DataObjectBase mCriteriaData;
		/// <summary>
		/// dataVo structure containing the criteria to search for, such as first name, last name, etc.
		/// </summary>
		public DataObjectBase CriteriaData
		{
			get { return mCriteriaData; }
			set { mCriteriaData = value; }
		}

		private DataObjectBase mResult;

		private ObservableCollection<DataObjectBase> mResultsTable;
		/// <summary>
		/// The resulting data colleciton created after a search
		/// </summary>
		public ObservableCollection<DataObjectBase> ResultsTable
		{
			get { return mResultsTable; }
			set { mResultsTable = value; }
		}

		private object mDataVisibility;
		public object DataVisibility
		{
			get { return mDataVisibility; }
			set { mDataVisibility = value; }
		}

		/// <summary>
		/// Gets the current table index number of the selected resultsetItem object.
		/// </summary>
		public int ResultTableIndex
		{
			get
			{
				// Linear scan matching on SynergyRecord, with the first match's position taken
				// from IndexOf. With no current item or no match the result is 0, the same value a
				// match on the first row gives.
				foreach (DataObjectBase item in this.mResultsTable)
				{
					// find one that matches unique synergy key  
					if (this.mCurrentResultItem != null && item.SynergyRecord == this.mCurrentResultItem.SynergyRecord)
					{
						return this.mResultsTable.IndexOf(item);
					}
				}

				return 0;
			}
		}

		private DataObjectBase mCurrentResultItem;
		/// <summary>
		/// The current selected resultsetItem in the resultsTable search table collection object
		/// </summary>
		public DataObjectBase CurrentResultItem
		{
			get { return this.mCurrentResultItem; }
			set
			{
				// Every assignment, including null or the same item again, raises
				// CurrentItemChanged and then calls ExecuteStatus on the select command.
				this.mCurrentResultItem = value;

				CurrentItemChangedEventHander handler = this.CurrentItemChanged;

				if (handler != null)
					handler();

				this.mSelectItem.ExecuteStatus();
			}
		}



		#endregion Properties

		#region Methods

		public void AddToResultsTable(DataObjectBase inData)
		{
			// Each added row raises HaveResults, so a table filled row by row notifies once per
			// row.
			this.mResultsTable.Add(inData);
			this.RaisePropertyChanged("HaveResults");
		}

		/// <summary>
		/// Are there results that we can display
		/// </summary>
		public bool HaveResults
		{
			get
			{
				if (this.mResultsTable.Count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// The args go by ref, so a handler may replace them; the value after the call is not read
		/// here.
		/// </summary>
		public void ProcessSearchRequest()
		{
			// create a SearchLoadEventArgs to pass to the loaddata 
			//	method of the InqData object.
			SearchLoadEventArgs _args = new SearchLoadEventArgs(SearchLoadType.All);

			// Cleared before the request so the count check below reflects only rows loaded for
			// this search.
			this.mResultsTable.Clear();
			// Load the Selection Inquiry Components ViewModel's 
			//	results table up, so they can be shown.
			SearchRequestEventHander handler = SearchRequest;
			if (handler != null)
				handler(this, ref _args);

			// HaveResults is raised here only for the empty case; rows added through
			// AddToResultsTable have already raised it.
			if (this.mResultsTable.Count == 0)
			{
				this.mCriteriaData.SetInvalidState("No mathcing results");
				this.RaisePropertyChanged("HaveResults");
			}

		}

		#endregion Methods

		#region Constructors

		#region NonValidating
		/// <summary>
		/// Without the visibility argument mDataVisibility stays null, and both non-validating
		/// constructors leave ValidateCriteriaData as SearchRequestCommand's constructor set it.
		/// </summary>
		public SearchViewModel(DataObjectBase criteria, DataObjectBase result)
		{
			this.mCriteriaData = criteria;
			this.mResult = result;
			this.mResultsTable = new ObservableCollection<DataObjectBase>();
			this.mSearch = new SearchRequestCommand(this);
			this.mSelectItem = new SearchSelectCommand(this);
			this.mQuitSearch = new GenericCommand("QuitSearch");
			this.mQuitSearch.CommandExecuted += new GenericCommand.CommandExecutedEventHander(this.ExecuteCancelSearch);
		}
		public SearchViewModel(DataObjectBase criteria, DataObjectBase result, object visibility)
		{
			this.mCriteriaData = criteria;
			this.mResult = result;
			this.mDataVisibility = visibility;
			this.mResultsTable = new ObservableCollection<DataObjectBase>();
			this.mSearch = new SearchRequestCommand(this);
			this.mSelectItem = new SearchSelectCommand(this);
			this.mQuitSearch = new GenericCommand("QuitSearch");
			this.mQuitSearch.CommandExecuted += new GenericCommand.CommandExecutedEventHander(this.ExecuteCancelSearch);
		}
		#endregion NonValidating

		#region Validating

		/// <summary>
		/// noValidate is inverted, so passing true turns criteria validation off. The four-argument
		/// overload chains through this one and then sets visibility.
		/// </summary>
		public SearchViewModel(DataObjectBase criteria, DataObjectBase result, bool noValidate) : this(criteria, result)
		{
			this.mSearch.ValidateCriteriaData = !noValidate;
		}
		public SearchViewModel(DataObjectBase criteria, DataObjectBase result, bool noValidate, object visibility) : this(criteria, result, noValidate)
		{
			this.mDataVisibility = visibility;
		}

		#endregion Validating
		#endregion Constructors

		#region Events
		public delegate void SearchRequestEventHander(object sender, ref SearchLoadEventArgs eArgs);
		public event SearchRequestEventHander SearchRequest;

		public delegate void CurrentItemChangedEventHander();
		public event CurrentItemChangedEventHander CurrentItemChanged;

		public delegate void ItemSelectedEventHander(SelectedItemEventArgs sender);
		public event ItemSelectedEventHander ItemSelected;
		public void ExecuteItemSelected()
		{
			DebugView.Write("SearchViewModel: Executing Item Selected");

			// Without a current item nothing is raised and the criteria and table are left
			// untouched.
			if (this.mCurrentResultItem != null)
			{

				DebugView.Write("SearchViewModel: Create ItemSelectedEventArgs");
				SelectedItemEventArgs _data = null;
				_data = new SelectedItemEventArgs(this.SelectIndex, this.CurrentResultItem);

				DebugView.Write("SearchViewModel: Raise event ItemSelected");
				ItemSelectedEventHander handler = ItemSelected;
				if (null != handler)
					handler(_data);

				// empty it for the next search
				this.CriteriaData.InitData();
				// The reset runs after the ItemSelected handlers, so they still see the filled
				// table; CurrentResultItem keeps its value.
				this.ResultsTable.Clear();
				this.RaisePropertyChanged("HaveResults");
			}
			return;
		}

		public delegate void CancelSearchEventHander();
		public event CancelSearchEventHander CancelSearch;
		/// <summary>
		/// Wired to the QuitSearch command in every constructor, with sender and parameter ignored.
		/// Criteria and results are reset before CancelSearch is raised, so its handlers see the
		/// emptied state.
		/// </summary>
		public void ExecuteCancelSearch(object sender, string parameter)
		{
			DebugView.Write("SearchViewModel: Cancel search executing");

			// put the criteria back to default
			this.CriteriaData.InitData();
			this.ResultsTable.Clear();

			this.RaisePropertyChanged("HaveResults");

			DebugView.Write("SearchViewModel: Raising CancelSearch event");
			// raise event telling the Workflow that "Cancel" of SearchResults has been pressed
			CancelSearchEventHander handler = CancelSearch;
			if (null != handler)
				handler();
		}
		#endregion Events
	}
}
