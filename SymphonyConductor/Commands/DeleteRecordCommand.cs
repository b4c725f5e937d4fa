using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Symphony.Conductor.Static;
using Symphony.Conductor.ViewModel;

namespace Symphony.Conductor.Commands
{
    /// <summary>
    /// The DeleteRecordCommand that fires off the event to the Delete operation to handle.
    /// </summary>
    public class DeleteRecordCommand : RoutedCommandBase
    {
        public delegate void GoToDeleteStateEventHander();

        public delegate void DeleteCurrentEventHander();

        public DeleteRecordCommand([In] BaseViewModel vm)
            : base(vm)
        {
        }

        /// <summary>
        /// Implementes the Execute method of the ICommand interface
        /// </summary>
        /// <param name="sender"></param>
        public override void Execute([In] Object sender)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot turn this into a null invocation.
            GoToDeleteStateEventHander handler = this.GoToDeleteState;
            if (handler != null)
            {
                handler();
            }
        }

        public event GoToDeleteStateEventHander GoToDeleteState;

        public event DeleteCurrentEventHander DeleteCurrentRecord;

        /// <summary>
        /// Fire off the DeleteCurrent event which will then in tern delete the record on
        /// the viewmodel and repository
        /// </summary>
        public void RaiseDeleteRecord()
        {
            DeleteCurrentEventHander handler = this.DeleteCurrentRecord;
            if (handler != null)
            {
                handler();
            }

            // This runs whether or not any DeleteCurrentRecord handler was attached, and always
            // after the handlers return.
            mVM.RaiseInitialState();
        }
    }
 
}
