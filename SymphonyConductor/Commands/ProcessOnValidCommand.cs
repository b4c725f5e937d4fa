/*
 * Routed command enabled whenever its data object is valid, whether modified or not, that forwards
 * the object and parameter to the maintenance view model's ProcessDataComplete.
 */
using Symphony.Conductor.Model;
using System.Windows;
using Symphony.Conductor.ViewModel;

namespace Symphony.Conductor.Commands
{
    public class ProcessOnValidCommand : RoutedCommandBase
    {
        private DataObjectBase mData;

        public ProcessOnValidCommand(BaseViewModel viewModel, DataObjectBase dataObject)
            : base(viewModel)
        {
            mData = dataObject;
            // Only validity feeds CanExecute, so only that change event is watched.
            mData.IsDataValidChanged += new DataObjectBase.IsDataValidChangedEventHandler(executeStatusChanged);
        }

        public override bool CanExecute(object parameter)
        {
            return (mData.IsDataValid);
        }

        public override void Execute(object parameter)
        {
            ((MaintenanceViewModel)mVM).ProcessDataComplete(mData, parameter);
        }
    }
}
