/*
 * A "Select" command bound to a search view model: it can run only while the model has a current
 * result item, and running it hands the selection to the model.
 */
using Symphony.Conductor.ViewModel;

namespace Symphony.Conductor.Commands
{
    public class SearchSelectCommand : GenericCommand
    {
        SearchViewModel mSVM;

        public SearchSelectCommand(SearchViewModel viewModel)
            : base("Select")
        {
            mSVM = viewModel;
        }

        //Signal that CanExecute may have changed
        public void ExecuteStatus()
        {
            executeStatusChanged();
        }

        public override bool CanExecute(object sender)
        {
            return mSVM.CurrentResultItem != null;
        }

        public override void Execute(object sender)
        {
            // The command parameter is ignored.
            mSVM.ExecuteItemSelected();
        }
    }
}
