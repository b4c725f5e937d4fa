using System;
using System.Windows;
using Symphony.Conductor;
using Symphony.Conductor.Model;
using Symphony.Core;
using Symphony.Conductor.Components;
using Synergex.SynergyDE;
using Symphony.Conductor.Commands;

namespace Symphony.Conductor.ViewModel
{
    /// <summary>
    /// View model for a maintenance screen. It holds up to three data objects (primary, master,
    /// additional) and routes the completion commands of primary and master to state moves.
    /// </summary>
    public class MaintenanceViewModel : BaseViewModel
    {
        #region Private Data Members
        //Parent view model to pass back to previous view when we navigate backwards.
        private BaseViewModel mParentVM;
        //view model primary model
        private DataObjectBase mPrimaryData;
        //view model master model
        private DataObjectBase mMasterData;
        //view model addtional model
        private DataObjectBase mAdditionalData;
        //view model primary process command
        private ProcessDataCommand mPrimaryDataComplete;
        //view model master process command
        private ProcessDataCommand mMasterDataComplete;
        //the exit applicaton command
        private ExitApplicationCommand mExitApplication;
        //list of states to navigate to
        private NavigateCollection mNavigate;
        //the dialog view model
        private DialogControlViewModel mDialogVM;
        //the field name that currently has focus
        private string mFieldwithfocus;

        #endregion

        #region Primary Complete Delegate
        /// <summary>
        /// Passed by ref so subscribers can change the message. Any of them can stop the move by
        /// leaving ValidationState other than OK.
        /// </summary>
        public delegate void PrimaryCompleteEventHandler(ref DataCompleteMessage messageData);

        public event PrimaryCompleteEventHandler PrimaryComplete;
        #endregion
        public void ProcessPrimaryData(string toState)
        {
            //pseudo event for the primary view, need to check and handle any external checking here (the command itself does check the data)

            DataCompleteMessage dataCompleteMsg = new DataCompleteMessage(mPrimaryData);

            //by default the DataCompleteMessage has a valid state, meaning no issues
            if (PrimaryComplete != null) PrimaryComplete(ref dataCompleteMsg);
            // Moves on only if the state is still OK after every subscriber has run.
            if (dataCompleteMsg.ValidationState == DataValidationState.OK)
            {
                this.MoveToState(toState);
            }
        }

        #region Master Complete Delegate
        public delegate void MasterCompleteEventHander(ref DataCompleteMessage messageData);

        public event MasterCompleteEventHander MasterComplete;
        #endregion
        public void ProcessMasterData(string toState)
        {
            DataCompleteMessage dataCompleteMsg = new DataCompleteMessage(mMasterData);

            //by default the DataCompleteMessage has a valid state, meaning no issues
            if (MasterComplete != null)MasterComplete(ref dataCompleteMsg);
            // Master completion ends the whole state instead of moving to a named one, so the
            // toState argument is not used.
            if (dataCompleteMsg.ValidationState == DataValidationState.OK) 
            {
                this.StateCompleted();
            }
        }

        /// <summary>
        /// Entry point for the completion commands. The object is compared with both primary and
        /// master, so if it equals both, primary processing runs first and master second.
        /// dataObject must not be null.
        /// </summary>
        public void ProcessDataComplete(DataObjectBase dataObject, object parameter )
        {
            MaintenanceViewModel maintenanceViewModel = this;

            //init the string parameter
            string _param = "";

            //validate that someone didn't pass in a null object
            if (parameter != null)
            {
                // A null parameter becomes an empty target state name.
                _param = parameter.ToString();
            }

            //compare the passed in object to the primary
            if (dataObject.Equals(mPrimaryData))
            {
                maintenanceViewModel.ProcessPrimaryData(_param);
            }

            //compare the passed in object to the master
            if (dataObject.Equals(mMasterData))
            {
                maintenanceViewModel.ProcessMasterData(_param);
            }
        }

        #region  Constructors
        /// <summary>
        /// All data objects stay null here, so defineCommands creates no completion commands and
        /// subscribes to no focus events.
        /// </summary>
        public MaintenanceViewModel()
        {
            this.defineCommands();
        }

        /// <summary>
        /// The control's current DataContext becomes the parent view model used to navigate back.
        /// It must be null or a BaseViewModel, or the cast throws InvalidCastException. control
        /// must not be null.
        /// </summary>
        public MaintenanceViewModel(FrameworkElement control)
            : base(control)
        {
            //Store the passed in control as FrameworkElement. This is the control that will be the DataContext for the VM (state based).

            //set the parent 
            mParentVM = (BaseViewModel)control.DataContext;
            //everything else should be cleared/null
            mPrimaryData = null;
            mMasterData = null;
            mAdditionalData = null;
            // defineCommands must run after the data fields are assigned, because it wires only
            // the data objects that are non-null at that moment.
            this.defineCommands();
        }

        public MaintenanceViewModel(FrameworkElement control, DataObjectBase primaryData)
            : base(control)
        {
            //Store the passed in control as FrameworkElement. This is the control that will be the DataContext for the VM (state based).

            //set the parent 
            mParentVM = (BaseViewModel)control.DataContext;
            mPrimaryData = primaryData;
            mMasterData = null;
            mAdditionalData = null;
            this.defineCommands();
        }

        public MaintenanceViewModel(FrameworkElement control, DataObjectBase primaryData, DataObjectBase masterData)
            : base(control)
        {
            //Store the passed in control as FrameworkElement. This is the control that will be the DataContext for the VM (state based).

            //set the parent 
            mParentVM = (BaseViewModel)control.DataContext;
            mPrimaryData = primaryData;
            mMasterData = masterData;
            mAdditionalData = null;
            this.defineCommands();
        }

        public MaintenanceViewModel(FrameworkElement control, DataObjectBase primaryData, DataObjectBase masterData, DataObjectBase additionalData)
            : base(control)
        {
            //Store the passed in control as FrameworkElement. This is the control that will be the DataContext for the VM (state based).

            //set the parent 
            mParentVM = (BaseViewModel)control.DataContext;
            mPrimaryData = primaryData;
            mMasterData = masterData;
            mAdditionalData = additionalData;
            this.defineCommands();
        }
        #endregion
        #region Properties
        public BaseViewModel ParentVM
        {
            get
            {
                return mParentVM;
            }
            set
            {
                mParentVM = value;
            }
        }

        /// <summary>
        /// Setting PrimaryData or MasterData after construction creates no completion command and
        /// subscribes to no focus event; only the constructors do that.
        /// </summary>
        public DataObjectBase PrimaryData
        {
            get
            {
                return mPrimaryData;
            }
            set
            {
                mPrimaryData = value;
            }
        }

        public DataObjectBase MasterData
        {
            get
            {
                return mMasterData;
            }
            set
            {
                mMasterData = value;
            }
        }

        public DataObjectBase AdditionalData
        {
            get
            {
                return mAdditionalData;
            }
            set
            {
                mAdditionalData = value;
            }
        }

        public ProcessDataCommand PrimaryDataComplete
        {
            get
            {
                return mPrimaryDataComplete;
            }
            set
            {
                mPrimaryDataComplete = value;
            }
        }

        public ProcessDataCommand MasterDataComplete
        {
            get
            {
                return mMasterDataComplete;
            }
            set
            {
                mMasterDataComplete = value;
            }
        }

        public ExitApplicationCommand ExitApplication
        {
            get
            {
                if (mExitApplication == null)
                {
                    // MasterData is captured on first read, so a later change to MasterData does
                    // not reach this command.
                    mExitApplication = new ExitApplicationCommand(this, this.MasterData);
                }

                return mExitApplication;
            }
        }

        public NavigateCollection Navigate
        {
            get
            {
                if (mNavigate == null)
                {
                    mNavigate = new NavigateCollection();
                }

                return mNavigate;
            }
        }

        public DialogControlViewModel DialogVM
        {
            get
            {
                if (mDialogVM == null)
                {
                    // Created on first read, with this view model's ParentView as the dialog's
                    // sender.
                    mDialogVM = new DialogControlViewModel(this.ParentView);
                }

                return mDialogVM;
            }
        }
        #endregion
        private void defineCommands()
        {
            //if we have a primary data object, create the primary view events
            if (mPrimaryData != null)
            {
                mPrimaryDataComplete = new ProcessDataCommand(this, mPrimaryData);
                // Focus changes in either data object update the same field, so FieldWithFocus
                // holds the last field focused in primary or master.
                mPrimaryData.FieldHasFocus += new DataObjectBase.FieldHasFocusEventHandler(currentfieldFocus);
            }

            if (mMasterData != null)
            {
                mMasterDataComplete = new ProcessDataCommand(this, mMasterData);
                mMasterData.FieldHasFocus += new DataObjectBase.FieldHasFocusEventHandler(currentfieldFocus);
            }
        }

        private void currentfieldFocus(string fieldName)
        {
            mFieldwithfocus = fieldName;
        }

        public string FieldWithFocus
        {
            get { return mFieldwithfocus; }
        }
    }

    /// <summary>
    /// Event data for a state change: the state entered, the state left and the reason for the
    /// move.
    /// </summary>
    public class NavigateFromStateEventArgs
    {
        private string mCurrentStateName;
        private string mOldStateName;
        private NavigationStateReason mNavigationMode;

        public NavigateFromStateEventArgs(string cState, string oState, NavigationStateReason moveMode)
        {
            mCurrentStateName = cState;
            mOldStateName = oState;
            mNavigationMode = moveMode;
        }

        public string CurrentStateName
        {
            get
            {
                return mCurrentStateName;
            }
        }

        public string OldStateName
        {
            get
            {
                return mOldStateName;
            }
        }

        public NavigationStateReason NavigationMode
        {
            get
            {
                return mNavigationMode;
            }
        }
    }
}
