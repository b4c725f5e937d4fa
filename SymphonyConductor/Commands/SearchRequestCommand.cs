/*
 * Search command that serves either a SearchViewModel or a BackgroundLoadedSearchViewModel; each
 * constructor sets one reference and nulls the other, and every method uses whichever is non-null.
 * When validation is switched on, the command is enabled only while the criteria data is valid.
 * Execution optionally loads a raw criteria record from the parameter, clears prior results, then
 * starts the search.
 */
using Symphony.Conductor.Model;
using System.Windows;
using Symphony.Conductor.ViewModel;

namespace Symphony.Conductor.Commands
{
    public class SearchRequestCommand : GenericCommand
    {
        SearchViewModel mSVM;
        BackgroundLoadedSearchViewModel mBLSVM;
        /// <summary>
        /// Defaults to false, so the command stays enabled until ValidateCriteriaData is set to
        /// true.
        /// </summary>
        bool mValidateCriteriaData;

        public SearchRequestCommand(SearchViewModel viewModel)
            : base("Search")
        {
            mSVM = viewModel;
            mBLSVM = null;
            mSVM.CriteriaData.IsDataValidChanged += new DataObjectBase.IsDataValidChangedEventHandler(executeStatusChanged);
        }

        public SearchRequestCommand(BackgroundLoadedSearchViewModel viewModel)
            : base("Search")
        {
            mBLSVM = viewModel;
            mSVM = null;
            mBLSVM.CriteriaData.IsDataValidChanged += new DataObjectBase.IsDataValidChangedEventHandler(executeStatusChanged);
        }

        public override bool CanExecute(object sender)
        {
            if (!mValidateCriteriaData)
            {
                return true;
            }

            if (mSVM != null)
            {
                return mSVM.CriteriaData.IsDataValid;
            }
            else
            {
                return mBLSVM.CriteriaData.IsDataValid;
            }
        }

        public override void Execute(object sender)
        {
            //Pass Criteria Entry to Model
            if (sender != null)
            {
                if (mSVM != null)
                {
                    // The parameter must be a string; any other type throws an
                    // InvalidCastException.
                    mSVM.CriteriaData.SynergyRecord = (string)sender;
                }
                else
                {
                    mBLSVM.CriteriaData.SynergyRecord = (string)sender;
                }
            }

            //Search
            if (mSVM != null)
            {
                // Results are cleared first so old rows are removed before the new search runs.
                mSVM.ResultsTable.Clear();
                mSVM.ProcessSearchRequest();
            }
            else
            {
                mBLSVM.ResultsTable.Clear();
                mBLSVM.ProcessSearchRequest();
            }
        }

        public bool ValidateCriteriaData { set { mValidateCriteriaData = value; } }
    }
}
