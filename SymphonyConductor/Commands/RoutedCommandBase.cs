using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Symphony.Conductor.Static;
using Symphony.Conductor.ViewModel;


namespace Symphony.Conductor.Commands
{
    /// <summary>
    /// The routed command base class and ICommand implementation
    /// </summary>
    public class RoutedCommandBase : ICommand, INotifyPropertyChanged
    {
        // The viewmodel that is taking the brunt of the load
        protected BaseViewModel mVM;
        private bool mExecuteState;

        public RoutedCommandBase([In] BaseViewModel vm)
        {
            this.mVM = vm;
            // Commands start executable until ExecuteState is set to false.
            this.mExecuteState = true;
        }

        /// <summary>
        /// Implementation of the CanExecute Method on ICommand
        /// </summary>
        public virtual bool CanExecute([In] Object sender)
        {

            return this.mExecuteState;
        }

        public bool IsExecutable
        {
            get { return this.mExecuteState; }
        }

        /// <summary>
        /// Implementation of the Execute method on ICommand
        /// </summary>
        public virtual void Execute([In] Object sender)
        {
        }

        public event EventHandler CanExecuteChanged;

        protected void executeStatusChanged()
        {
            // When running as server, no CanExecuteChanged or PropertyChanged is raised at all, so
            // the new state is stored silently.
            if (!ThreadSafe.RunningAsServer)
            {
                // Use the Dispatcher to make the calls across the UI thread
                ThreadSafe.BaseUIDispatcher.Dispatch(new Action(
                    () =>
                    {
                        if (this.CanExecuteChanged != null)
                        {
                            this.CanExecuteChanged(this, new EventArgs());
                        }

                        // The name "IsExecutable" must match the property name exactly, or
                        // bindings on IsExecutable will not refresh.
                        if (this.PropertyChanged != null)
                        {
                            this.PropertyChanged(this, new PropertyChangedEventArgs("IsExecutable"));
                        }
                    }));
            }
        }

        /// <summary>
        /// This property is write-only. Read the state through IsExecutable or CanExecute.
        /// </summary>
        public bool ExecuteState
        {
            [param: In]
            set
            {
                // Assigning the current value is a no-op, so listeners are notified only on a real
                // change.
                if (this.mExecuteState != value)
                {
                    this.mExecuteState = value;
                    this.executeStatusChanged();
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
