/*
 * Drives a create/read/update/delete screen by switching between key entry, lookup, modify, add
 * and remove modes. Toolbar commands and base-class completion events feed command_event,
 * primaryComplete_event and masterComplete_event. Those set CurrentProgramMode, move between
 * visual states and call configureCommands to enable buttons for the new mode. Record access is
 * left to external handlers of the IO* events, which receive MasterData and report success or
 * failure through a DataCompleteMessage. Confirmation and error dialogs are shown through
 * DialogVM, and the user's answer returns through dialog_result, which branches on the mode
 * current at that moment.
 */
using System.Linq;
using System.Windows;

using Symphony.Conductor.Commands;
using Symphony.Conductor.Model;

namespace Symphony.Conductor.ViewModel
{
    public class CRUDViewModel : MaintenanceViewModel
    {
        #region Constructors

        /// <summary>
        /// Handlers are attached before InitData runs, so any modified or valid change raised
        /// during initialisation already reaches masterDataStatusChanged. The three availability
        /// flags are set only after that, and configureCommands is not called here, so the commands
        /// keep their default execute states until the first state change or mode change.
        /// </summary>
        public CRUDViewModel(FrameworkElement sender, DataObjectBase pData, DataObjectBase mData)
            : base(sender, pData, mData)
        {
            // Primary fields start flagged as not valid, for every field named by the "*ALL*"
            // selector.
            PrimaryData.SetFieldValidationStatus(false, "*ALL*");

            // add the events to manage...
            //
            this.PrimaryComplete += new PrimaryCompleteEventHandler(primaryComplete_event);
            this.MasterComplete += new MasterCompleteEventHander(masterComplete_event);
            this.MasterData.IsDataModifiedChanged += new DataObjectBase.IsDataModifiedChangedEventHandler(masterDataStatusChanged);
            this.MasterData.IsDataValidChanged += new DataObjectBase.IsDataValidChangedEventHandler(masterDataStatusChanged);
            this.AfterNavigateState += new AfterNavigateStateEventHander(afterStateChanged_event);

            // initialize the data items...
            //
            this.PrimaryData.InitData();
            this.MasterData.InitData();

            // and get the dialog processed event
            //
            this.DialogVM.DialogProcessed += new DialogControlViewModel.DialogProcessedEventHandler(dialog_result);

            // setup some control atributes
            //
            mIsRemoveCommandAvailable = true;
            mIsAddCommandAvailable = true;
            mIsModifyCommandAvailable = true;
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// The current mode selects which branch runs in dialog_result, masterComplete_event and
        /// configureCommands, so it must be set before any of those run.
        /// </summary>
        public ProgramMode CurrentProgramMode
        {
            get { return mCurrentProgramMode; }
            set
            {
                mCurrentProgramMode = value;
                RaisePropertyChanged("CurrentProgramMode");
            }
        }

        /// <summary>
        /// The three availability setters also raise a change notice for CanUpdateDataSource, so
        /// bindings to it re-read it whenever a flag changes. These flags gate both the button
        /// states in configureCommands and the actual IO calls in saveRecord, createRecord and
        /// deleteRecord.
        /// </summary>
        public bool IsRemoveCommandAvailable
        {
            get { return mIsRemoveCommandAvailable; }
            set
            {
                mIsRemoveCommandAvailable = value;
                RaisePropertyChanged("IsRemoveCommandAvailable");
                RaisePropertyChanged("CanUpdateDataSource");
            }
        }

        public bool IsAddCommandAvailable
        {
            get { return mIsAddCommandAvailable; }
            set
            {
                mIsAddCommandAvailable = value;
                RaisePropertyChanged("IsAddCommandAvailable");
                RaisePropertyChanged("CanUpdateDataSource");
            }
        }

        public bool IsModifyCommandAvailable
        {
            get { return mIsModifyCommandAvailable; }
            set
            {
                mIsModifyCommandAvailable = value;
                RaisePropertyChanged("IsModifyCommandAvailable");
                RaisePropertyChanged("CanUpdateDataSource");
            }
        }

        public int SelectedTabIndex
        {
            get { return mSelectedTabIndex; }
            set
            {
                mSelectedTabIndex = value;
                RaisePropertyChanged("SelectedTabIndex");
            }
        }

        /// <summary>
        /// Set to true only after a save, create or delete reports OK. Nothing in this class sets
        /// it back to false, and its setter raises no change notice.
        /// </summary>
        public bool DataFileUpdated
        {
            get { return mDataFileUpdated; }
            set { mDataFileUpdated = value; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs when the dialog raised by showTheDialog is dismissed. An error dialog opened while
        /// the mode is still keyEntry therefore ends in RestoreBaseState once the user closes it.
        /// </summary>
        private void dialog_result(DialogResult result)
        {
            // logic depends on the current program mode...
            //
            switch (mCurrentProgramMode)
            {
            case ProgramMode.keyEntry:
                {
                    // return to keyEntry programMode
                    //
                    RestoreBaseState();
                }
                break;

            case ProgramMode.Modify:
                {
                    // going to Modify programMode
                    //
                }
                break;

            case ProgramMode.Add:
                {
                    // going to Modify programMode
                    //
                }
                break;

            case ProgramMode.Remove:
                {
                    // Yes deletes the record, then restores the base state before any error dialog
                    // is shown, so the error appears over the base state and not over the record
                    // just acted on.
                    if (result == DialogResult.Yes)
                    {
                        var messageData = new DataCompleteMessage();

                        // proceed with Remove programMode
                        //
                        deleteRecord(ref messageData);

                        // return to keyEntry programMode and show the dialog...
                        //
                        RestoreBaseState();
                        if (messageData.ValidationState != DataValidationState.OK)
                        {
                            showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
                        }
                    }
                    else
                    {
                        // remain in Modify programMode with commands available
                        // 
                        CurrentProgramMode = ProgramMode.Modify;
                        StateAborted();
                        configureCommands();
                    }
                }
                break;
            }
        }

        #endregion

        #region Command Interface Properites

        /// <summary>
        /// All of the command interface properites are return a singular
        /// instance of the GenericCommand.  All 
        /// GenericCommands declared in this view model hook the 
        /// command_event() method as the handler for the CommandExecuted event
        /// </summary>
        /// 

        public GenericCommand ExitTheState
        {
            // Each command is created lazily on first access and then reused, and its handler is
            // attached only once. The name passed to GenericCommand is the key that command_event
            // switches on, so renaming one here needs the matching case label changed too.
            get
            {
                if (mExitTheState == null)
                {
                    mExitTheState = new GenericCommand("QUITSTATE");
                    mExitTheState.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mExitTheState;
            }
        }

        // for Data Maintenance....
        //
        public GenericCommand AddCommand
        {
            get
            {
                if (mAddCommand == null)
                {
                    mAddCommand = new GenericCommand("ADD");
                    mAddCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mAddCommand;
            }
        }
        //
        public GenericCommand SearchCommand
        {
            get
            {
                if (mSearchCommand == null)
                {
                    mSearchCommand = new GenericCommand("SEARCH");
                    mSearchCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mSearchCommand;
            }
        }
        //
        public GenericCommand RemoveCommand
        {
            get
            {
                if (mRemoveCommand == null)
                {
                    mRemoveCommand = new GenericCommand("REMOVE");
                    mRemoveCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mRemoveCommand;
            }
        }
        //
        public GenericCommand ModifyCommand
        {
            get
            {
                if (mModifyCommand == null)
                {
                    mModifyCommand = new GenericCommand("MODIFY");
                    mModifyCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mModifyCommand;
            }
        }
        //
        public GenericCommand CommitCommand
        {
            get
            {
                if (mCommitCommand == null)
                {
                    mCommitCommand = new GenericCommand("COMMIT");
                    mCommitCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mCommitCommand;
            }
        }
        //
        // navigation commands
        //
        public GenericCommand NavigateDataCommand
        {
            get
            {
                if (mNavigateDataCommand == null)
                {
                    mNavigateDataCommand = new GenericCommand("NAVIGATE");
                    mNavigateDataCommand.CommandExecuted += new GenericCommand.CommandExecutedEventHander(command_event);
                }
                return mNavigateDataCommand;
            }
        }

        #endregion

        #region Command Event Handling

        /// <summary>
        /// Copies the key record from PrimaryData into MasterData, then asks the IOLocateItem
        /// handler to fill in MasterData. With no handler attached, messageData is left exactly as
        /// the caller created it.
        /// </summary>
        private void locateRecord(ref DataCompleteMessage messageData)
        {
            // First, clone the primary data to the datasources master data
            //
            MasterData.SynergyRecord = PrimaryData.SynergyRecord;

            // .. then pass synergy either the restricted primary data or...
            //
            if (IOLocateItem != null)
            {
                // The handler receives MasterData through a local variable. Reassigning dataItem
                // inside the handler does not replace MasterData, but changes made to the object
                // itself do show up there.
                DataObjectBase dataItem = MasterData;
                IOLocateItem(ref messageData, ref dataItem);
            }
        }

        /// <summary>
        /// Routed event for all GenericCommands that do not use bespoke
        /// implementations of ICommand.
        /// </summary>
        /// <param name="sender">object which raised the event</param>
        /// <param name="param">Parameter to the command</param>
        private void command_event(object sender, string param)
        {
            // Single handler for every GenericCommand in this class. It dispatches on the
            // command's Name, and for SEARCH and NAVIGATE it also reads the string parameter
            // supplied by the binding.
            DataCompleteMessage messageData;

            GenericCommand cmd = sender as GenericCommand;
            messageData = new DataCompleteMessage();

            // get the request command and deal appropriately...
            //
            switch (cmd.Name)
            {
            // Modify looks up the record keyed by PrimaryData. On success it enters Modify mode
            // and enables Remove, Navigate and Exit. On failure the mode is left unchanged and an
            // error dialog is shown.
            case "MODIFY":
                {
                    locateRecord(ref messageData);
                    if (messageData.ValidationState == DataValidationState.OK)
                    {
                        // have valid synergy records....
                        CurrentProgramMode = ProgramMode.Modify;
                        configureCommands();
                    }
                    else
                    {
                        showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
                    }
                }
                break;

            case "ADD":
                {
                    // initialize and display a clear data entry form...
                    //
                    MasterData.InitData();
                    MasterData.InitDataPlus();

                    CurrentProgramMode = ProgramMode.Add;
                    MoveToState("DataEntryState");
                }
                break;

            case "REMOVE":
                {
                    // just a double check...
                    //
                    CurrentProgramMode = ProgramMode.Remove;
                    showTheDialog("Delete record, are you sure?", DialogIcon.Question, DialogStyle.YesNo);
                }
                break;
            //
            // Just launch the search state...
            // 
            case "SEARCH":
                {
                    CurrentProgramMode = ProgramMode.Lookup;

                    // save the state name...

                    mSearchStateName = param;
                    MoveToState(param);
                }
                break;

            case "QUITSTATE":
                {
                    StateAborted();
                }
                break;

            case "NAVIGATE":
                {
                    // Starts with a fresh message so that the result of any save and the result of
                    // the move can be told apart from earlier commands.
                    messageData = null;

                    // get a data message object
                    //
                    messageData = new DataCompleteMessage();

                    // if the user modified the data on the screen, save it first...
                    //
                    if (MasterData.IsDataModified == true)
                    {
                        // Save Product Data if there has been a modification...
                        //
                        saveRecord(messageData);
                    }

                    if (messageData.ValidationState != DataValidationState.OK)
                    {
                        showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
                    }
                    else
                    {
                        // .. so, which command on the toolbar was selected?
                        //
                        if (param == "FIRST")
                        {
                            locateFirstRecord(ref messageData);
                        }
                        else if(param == "NEXT")
                        {
                            // Past the end, NEXT falls back to LAST. For example, on the final
                            // record NEXT reports failure, the message is discarded and a fresh
                            // one is used to relocate the last record. A failure is therefore
                            // shown only if locating the last record also fails.
                            locateNextRecord(ref messageData);
                            if(messageData.ValidationState != DataValidationState.OK)
                            {
                                messageData = new DataCompleteMessage();
                                locateLastRecord(ref messageData);
                            }
                        }
                        else if(param == "PREV")
                        {
                            // Mirrors NEXT: PREV on the first record fails and falls back to
                            // locating the first record with a fresh message.
                            locatePrevRecord(ref messageData);
                            if(messageData.ValidationState != DataValidationState.OK)
                            {
                                messageData = new DataCompleteMessage();
                                locateFirstRecord(ref messageData);
                            }
                        }
                        else if(param == "LAST")
                        {
                            locateLastRecord(ref messageData);
                        }

                        if (messageData.ValidationState != DataValidationState.OK)
                        {
                            showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
                        }
                    }
                }
                break;
            }
        }

        #endregion

        #region View Model Event Handling

        /// <summary>
        /// Attached to both MasterData change events. Commit is enabled only when the data is both
        /// valid and modified. Navigate is enabled whenever the data is valid. For example, valid
        /// but unmodified data gives Commit false and Navigate true.
        /// </summary>
        private void masterDataStatusChanged()
        {
            MasterDataComplete.ExecuteState = (MasterData.IsDataValid && MasterData.IsDataModified);
            NavigateDataCommand.ExecuteState = MasterData.IsDataValid;
        }

        /// <summary>
        /// Raised when key entry on the primary form completes. It follows the same
        /// locate-then-Modify path as the MODIFY command.
        /// </summary>
        private void primaryComplete_event(ref DataCompleteMessage messageData)
        {
            // get the synergy record(s)...
            //
            locateRecord(ref messageData);
            if (messageData.ValidationState == DataValidationState.OK)
            {
                // have valid synergy records....
                CurrentProgramMode = ProgramMode.Modify;
                configureCommands();
            }
            else
            {
                showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
            }
        }

        /// <summary>
        /// Modify mode saves and Add mode creates. In any other mode messageData is left untouched.
        /// Whatever the outcome, the mode then returns to keyEntry and the commands are
        /// reconfigured, including after a failure that has just opened the error dialog.
        /// </summary>
        private void masterComplete_event(ref DataCompleteMessage messageData)
        {
            // call an UpdateCommand...
            // this is not entirely true in a CRUD Context
            //
            switch (CurrentProgramMode)
            {
            case ProgramMode.Modify:
                {
                    saveRecord(messageData);
                }
                break;

            case ProgramMode.Add:
                {
                    createRecord(ref messageData);
                }
                break;
            }

            if (messageData.ValidationState != DataValidationState.OK)
            {
                showTheDialog(messageData.FailReason, DialogIcon.Error, DialogStyle.OK);
            }

            CurrentProgramMode = ProgramMode.keyEntry;
            configureCommands();
        }

        private void afterStateChanged_event(NavigateFromStateEventArgs eArgs)
        {
            // Runs after every state navigation. The state name is compared against literal names
            // and against the last search state recorded by SEARCH.
            string currentStateName = eArgs.CurrentStateName;

            // Arriving at key entry resets both data objects, the mode and the first tab. This
            // keeps values from a previous record from carrying into the next lookup.
            if (currentStateName == "KeyEntryState")
            {
                //
                // always clear the field values just to be sure...
                //
                PrimaryData.InitData();
                MasterData.InitData();
                CurrentProgramMode = ProgramMode.keyEntry;
                SelectedTabIndex = 0;
                configureCommands();
            }
            else if (currentStateName == "DataEntryState")
            {
                // Only a new record gets InitialValidateData. A record reached through Modify
                // keeps the validity state it was loaded with.
                if (CurrentProgramMode == ProgramMode.Add)
                {
                    MasterData.InitialValidateData();
                }
                configureCommands();
            }
            //
            // if we just navigated from a search state, switch programMode back to lookup
            //
            else if (currentStateName == mSearchStateName)
            {
                CurrentProgramMode = ProgramMode.Lookup;
                configureCommands();
            }
        }
        #endregion


        #region Event Handlers
        //
        // To implement this pattern for your view model you need to implement
        // the source methods required to access the "business logic" for your
        // problem domain (as defined by the model).
        //
        // These operations define the 'access contract' for your data...
        //

        // Event sinks..
        //

        private void locateFirstRecord(ref DataCompleteMessage messageData)
        {
            // The four navigation helpers work alike. Each one passes MasterData to its handler
            // and leaves messageData untouched when no handler is attached.
            if (IOLocateFirstItem != null)
            {
                DataObjectBase dataItem = MasterData;
                IOLocateFirstItem(ref messageData, ref dataItem);
            }
            
        }
        private void locateNextRecord(ref DataCompleteMessage messageData)
        {
            if (IOLocateNextItem != null)
            {
                DataObjectBase dataItem = MasterData;
                IOLocateNextItem(ref messageData, ref dataItem);
            }
        }
        private void locatePrevRecord(ref DataCompleteMessage messageData)
        {
            if (IOLocatePreviousItem != null)
            {
                DataObjectBase dataItem = MasterData;
                IOLocatePreviousItem(ref messageData, ref dataItem);
            }
        }
        private void locateLastRecord(ref DataCompleteMessage messageData)
        {
            if (IOLocateLastItem != null)
            {
                DataObjectBase dataItem = MasterData;
                IOLocateLastItem(ref messageData, ref dataItem);
            }
        }

        /// <summary>
        /// Writes MasterData through IOSaveItem only while modify is available. When it is not
        /// available the message keeps whatever state the caller gave it, and DataFileUpdated is
        /// unchanged.
        /// </summary>
        private void saveRecord(DataCompleteMessage messageData)
        {
            // only flag datafile as updated if save succeeds....
            //
            if (mIsModifyCommandAvailable == true)
            {
                // call user supplied delegate...
                //
                IOSaveItem?.Invoke(ref messageData, MasterData);

                // Contains value saved to data file...
                //
                if (messageData.ValidationState == DataValidationState.OK) DataFileUpdated = true;
                //
                // otherwise, user shouldn't be doing saves...
            }
        }
        /// <summary>
        /// Runs the create handler only while add is available, and marks the data file as updated
        /// only when the handler reports OK.
        /// </summary>
        private void createRecord(ref DataCompleteMessage messageData)
        {
            // only flag datafile as updated if save succeeds....
            //
            if (mIsAddCommandAvailable == true)
            {
                // call user supplied delegate...
                //
                IOCreateItem?.Invoke(ref messageData, MasterData);
                //
                // Contains value saved to data file...
                //
                if (messageData.ValidationState == DataValidationState.OK) DataFileUpdated = true;
                //
                // otherwise, user shouldn't be doing saves...
            }
        }
        /// <summary>
        /// Runs the delete handler only while remove is available. It is reached only from
        /// dialog_result after the user answers Yes to the confirmation.
        /// </summary>
        private void deleteRecord(ref DataCompleteMessage messageData)
        {
            //
            // only flag datafile as updated if save succeeds....
            //
            if (mIsRemoveCommandAvailable == true)
            {
                // call user supplied delegate...
                //
                IODeleteItem?.Invoke(ref messageData, MasterData);
                //
                // Contains value saved to data file...
                //
                if (messageData.ValidationState == DataValidationState.OK) DataFileUpdated = true;
                //
                // otherwise, user shouldn't be doing saves...
            }
        }
        #endregion

        #region Event Definitions

        /// <summary>
        /// Locate handlers receive both arguments by reference, so they may replace the message
        /// object and the item reference. The save, create and delete handlers below take the data
        /// item by value.
        /// </summary>
        public delegate void IOLocateFirstItemEventHander(ref DataCompleteMessage messageData, ref DataObjectBase dataItem);

        public event IOLocateFirstItemEventHander IOLocateFirstItem;

        public delegate void IOLocateNextItemEventHander(ref DataCompleteMessage messageData, ref DataObjectBase dataItem);

        public event IOLocateNextItemEventHander IOLocateNextItem;

        public delegate void IOLocatePreviousItemEventHander(ref DataCompleteMessage messageData, ref DataObjectBase dataItem);

        public event IOLocatePreviousItemEventHander IOLocatePreviousItem;

        public delegate void IOLocateLastItemEventHander(ref DataCompleteMessage messageData, ref DataObjectBase dataItem);

        public event IOLocateLastItemEventHander IOLocateLastItem;

        /// <summary>
        /// IOLocateItem is the keyed lookup used by locateRecord. The four handlers above serve the
        /// First, Next, Prev and Last navigation commands.
        /// </summary>
        public delegate void IOLocateItemEventHander(ref DataCompleteMessage messageData, ref DataObjectBase dataItem);

        public event IOLocateItemEventHander IOLocateItem;

        public delegate void IOSaveItemEventHander(ref DataCompleteMessage messageData, DataObjectBase dataItem);

        public event IOSaveItemEventHander IOSaveItem;

        public delegate void IOCreateItemEventHander(ref DataCompleteMessage messageData, DataObjectBase dataItem);

        public event IOCreateItemEventHander IOCreateItem;

        public delegate void IODeleteItemEventHander(ref DataCompleteMessage messageData, DataObjectBase dataItem);

        public event IODeleteItemEventHander IODeleteItem;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Sets each toolbar command's execute state from the current mode. Enabling Add or Remove
        /// also requires the matching availability flag. For example, Enquiry with
        /// mIsRemoveCommandAvailable false enables Add, Navigate and Exit but leaves Remove
        /// disabled.
        /// </summary>
        protected void configureCommands()
        {
            switch (mCurrentProgramMode)
            {
            case ProgramMode.keyEntry:
                {
                    ExitTheState.ExecuteState = false;
                    SearchCommand.ExecuteState = true;
                    AddCommand.ExecuteState = true && mIsAddCommandAvailable;
                    RemoveCommand.ExecuteState = false;
                    NavigateDataCommand.ExecuteState = false;
                }
                break;

            case ProgramMode.Modify:
                {
                    ExitTheState.ExecuteState = true;
                    SearchCommand.ExecuteState = false;
                    AddCommand.ExecuteState = false;
                    RemoveCommand.ExecuteState = true && mIsRemoveCommandAvailable;
                    NavigateDataCommand.ExecuteState = true;
                }
                break;

            case ProgramMode.Enquiry:
                {
                    ExitTheState.ExecuteState = true;
                    SearchCommand.ExecuteState = false;
                    AddCommand.ExecuteState = true && mIsAddCommandAvailable;
                    RemoveCommand.ExecuteState = true && mIsRemoveCommandAvailable;
                    NavigateDataCommand.ExecuteState = true;
                }
                break;

            case ProgramMode.Add:
                {
                    ExitTheState.ExecuteState = true;
                    SearchCommand.ExecuteState = false;
                    AddCommand.ExecuteState = false;
                    RemoveCommand.ExecuteState = false;
                    NavigateDataCommand.ExecuteState = false;
                }
                break;

            // This branch does not touch NavigateDataCommand, so it keeps the state set by the
            // previous mode.
            case ProgramMode.Remove:
                {
                    ExitTheState.ExecuteState = true;
                    SearchCommand.ExecuteState = false;
                    AddCommand.ExecuteState = false;
                    RemoveCommand.ExecuteState = false;
                }
                break;

            // Lookup mode allows only Add and Exit while the search state is active.
            case ProgramMode.Lookup:
                {
                    ExitTheState.ExecuteState = true;
                    AddCommand.ExecuteState = true && mIsAddCommandAvailable;
                    RemoveCommand.ExecuteState = false;
                    SearchCommand.ExecuteState = false;
                    NavigateDataCommand.ExecuteState = false;
                }
                break;

            case ProgramMode.Drill:
                {
                    // not calling saveRecord() here as we are performing a drill-down
                    // on a parent master/detail when the the Master is modified...
                    ExitTheState.ExecuteState = true;
                    AddCommand.ExecuteState = false;
                    RemoveCommand.ExecuteState = false;
                    SearchCommand.ExecuteState = false;
                    NavigateDataCommand.ExecuteState = false;
                }
                break;
            }
        }

        /// <summary>
        /// Fills the shared dialog view model and moves to ConfirmState. The user's answer comes
        /// back through DialogProcessed to dialog_result, which acts according to
        /// CurrentProgramMode at that moment.
        /// </summary>
        private void showTheDialog(string message, DialogIcon icon, DialogStyle style)
        {
            DialogVM.Message = message;
            DialogVM.Icon = icon;
            DialogVM.Style = style;
            MoveToState("ConfirmState");
        }
        #endregion

        #region Class Members
        private ProgramMode mCurrentProgramMode;
        private bool mIsRemoveCommandAvailable;
        private bool mIsAddCommandAvailable;
        private bool mIsModifyCommandAvailable;
        private int mSelectedTabIndex;
        /// <summary>
        /// Holds the state name given to the last SEARCH command, so afterStateChanged_event can
        /// recognise a return from that state.
        /// </summary>
        private string mSearchStateName;
        private bool mDataFileUpdated = false;
        // Toolbar command properties...
        //
        private GenericCommand mExitTheState = null;
        private GenericCommand mAddCommand = null;
        private GenericCommand mSearchCommand = null;
        private GenericCommand mRemoveCommand = null;
        private GenericCommand mModifyCommand = null;
        private GenericCommand mCommitCommand = null;
        private GenericCommand mNavigateDataCommand = null;

        #endregion
    }
}
