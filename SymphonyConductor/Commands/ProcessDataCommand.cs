/*
 * Routed command bound to one data object that is enabled only while that object is both valid and
 * modified, and that hands the object and its parameter to the maintenance view model for
 * processing. Execution logs the parameter and then casts the view model to MaintenanceViewModel,
 * so any other view model type throws.
 */
using Symphony.Conductor.Model;
using Symphony.Conductor.ViewModel;
using Symphony.Core;
using Synergex.SynergyDE;

namespace Symphony.Conductor.Commands
{
    public class ProcessDataCommand : RoutedCommandBase
    {
        private DataObjectBase mData;

        public ProcessDataCommand(BaseViewModel viewModel, DataObjectBase dataObject)
            : base(viewModel)
        {
            DebugView.Write("ProcessDataCommand constructor");
            mData = dataObject;
            // CanExecute reads both flags, so both change events are routed to
            // executeStatusChanged.
            mData.IsDataModifiedChanged += new DataObjectBase.IsDataModifiedChangedEventHandler(executeStatusChanged);
            mData.IsDataValidChanged += new DataObjectBase.IsDataValidChangedEventHandler(executeStatusChanged);
        }

        public override bool CanExecute(object sender)
        {
            DebugView.Write("ProcessDataCommand(CanExecute) valudate if we can execute, IsDataValid : " + mData.IsDataValid.ToString() + ", IsDataModified : " + mData.IsDataModified.ToString());
            return (mData.IsDataValid && mData.IsDataModified);
        }

        public override void Execute(object sender)
        {
            if (sender != null)
            {
                DebugView.Write("ProcessDataCommand(Execute) parameter info : " + sender.ToString());
            }
            else 
            {
                DebugView.Write("ProcessDataCommand(Execute) parameter info : no parameter inforamtion");
            }

            ((MaintenanceViewModel)mVM).ProcessDataComplete(mData, sender);
        }
    }
}
