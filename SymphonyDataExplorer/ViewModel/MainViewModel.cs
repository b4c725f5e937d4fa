/*
 * Backs the main window. connect builds a CommandExecution from the options and lists the data
 * object types. Choosing a type creates an instance to list its fields, and ticking fields
 * rebuilds a SELECT in CommandText. run picks a CommandExecution call by the statement's first
 * word and reports rows or counts in Status, where errors from either action show up as their
 * message. The window's grid columns and width are handed in, so SELECT and EXEC rebuild the grid
 * layout before they query.
 */
using Symphony.Conductor.Commands;
using Symphony.Conductor.Model;
using Symphony.Conductor.ViewModel;
using SymphonyDataExplorer.AppLogic;
using SymphonyDataExplorer.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace SymphonyDataExplorer.ViewModel
{
    /// <summary>
    /// View model of the main window: program options, data object types, field picker and statement execution
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        private ObservableCollection<DataGridColumn> mResultColumns;
        private Func<double> mOutputWidth;
        private CommandExecution mExecution;
        private ObservableCollection<AvailableDataObject> mDataObjects;
        private AvailableDataObject mSelectedDataObject;
        private ObservableCollection<Data_fields_Data> mFields;
        private string mCommandText;
        private List<DataObjectBase> mResults;
        private string mStatus;

        /// <summary>
        /// Initializes a new MainViewModel
        /// </summary>
        /// <param name="resultColumns">Columns of the result grid</param>
        /// <param name="outputWidth">Width of the result grid</param>
        public MainViewModel(ObservableCollection<DataGridColumn> resultColumns, Func<double> outputWidth)
        {
            // Both are kept for BuildResultLayout, which receives the grid's live column
            // collection and the width read at run time.
            mResultColumns = resultColumns;
            mOutputWidth = outputWidth;
            Options = new Program_options_Data();
            // Each command routes to a private handler. Neither is usable until connect has
            // created mExecution.
            ConnectCommand = new GenericCommand("CONNECT", new GenericCommand.CommandExecutedEventHander(connect));
            RunCommand = new GenericCommand("RUN", new GenericCommand.CommandExecutedEventHander(run));
        }

        /// <summary>
        /// Program options entered by the user
        /// </summary>
        public Program_options_Data Options { get; private set; }

        /// <summary>
        /// Connects to the data and lists the data object types of the data object assembly
        /// </summary>
        public GenericCommand ConnectCommand { get; private set; }

        /// <summary>
        /// Runs the command text
        /// </summary>
        public GenericCommand RunCommand { get; private set; }

        /// <summary>
        /// Data object types of the data object assembly
        /// </summary>
        public ObservableCollection<AvailableDataObject> DataObjects
        {
            get { return mDataObjects; }
            set { mDataObjects = value; RaisePropertyChanged("DataObjects"); }
        }

        /// <summary>
        /// Selected data object type; lists its fields
        /// </summary>
        public AvailableDataObject SelectedDataObject
        {
            get { return mSelectedDataObject; }
            set
            {
                mSelectedDataObject = value;
                // Fields is replaced on every selection, even a null one, so the picker empties
                // when nothing is selected.
                Fields = new ObservableCollection<Data_fields_Data>();
                if (value != null)
                {
                    // An instance is needed to read FieldNames. GetAvailableDataObjects admitted
                    // only concrete types with a parameterless constructor, so CreateInstance can
                    // build it.
                    foreach (string fieldName in ((DataObjectBase)Activator.CreateInstance(value.FullType)).FieldNames)
                    {
                        Data_fields_Data fieldData = new Data_fields_Data();
                        fieldData.Field_name = fieldName;
                        // Every tick or untick of a field rebuilds the statement text.
                        fieldData.FieldSelectionChanged += fieldSelectionChanged;
                        Fields.Add(fieldData);
                    }
                    // Only reached with a selection, because buildCommandText reads
                    // SelectedDataObject.SimpleName.
                    buildCommandText();
                }
                RaisePropertyChanged("SelectedDataObject");
            }
        }

        /// <summary>
        /// Fields of the selected data object type
        /// </summary>
        public ObservableCollection<Data_fields_Data> Fields
        {
            get { return mFields; }
            set { mFields = value; RaisePropertyChanged("Fields"); }
        }

        /// <summary>
        /// Statement to run
        /// </summary>
        public string CommandText
        {
            get { return mCommandText; }
            set { mCommandText = value; RaisePropertyChanged("CommandText"); }
        }

        /// <summary>
        /// Data objects returned by the last statement
        /// </summary>
        public List<DataObjectBase> Results
        {
            get { return mResults; }
            set { mResults = value; RaisePropertyChanged("Results"); }
        }

        /// <summary>
        /// Row count or error of the last action
        /// </summary>
        public string Status
        {
            get { return mStatus; }
            set { mStatus = value; RaisePropertyChanged("Status"); }
        }

        private void connect(object sender, string param)
        {
            try
            {
                // The connection string is "SymRemote:" then user/password, @server:port, then !
                // and the mapper method. The port is cast to int first. Any exception from here,
                // including a failed assembly load, ends up in Status.
                mExecution = new CommandExecution(String.Format("SymRemote:{0}/{1}@{2}:{3}!{4}", Options.Username, Options.Password, Options.Server_name, (int)Options.Port_number, Options.Table_mapper_method), Options.Data_assembly.ToString());
                DataObjects = mExecution.GetAvailableDataObjects();
                // For example, five listed types show "5 data object types".
                Status = DataObjects.Count + " data object types";
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }

        private void fieldSelectionChanged(string fieldName, bool selected)
        {
            // The arguments are ignored: the whole statement is rebuilt from every field's current
            // flag, so any hand edits to CommandText are lost.
            buildCommandText();
        }

        private void buildCommandText()
        {
            // With Name and City ticked this gives "SELECT Name, City FROM Customer". With nothing
            // ticked the list is empty and the statement becomes "SELECT * FROM Customer".
            string fieldList = String.Join(", ", Fields.Where(field => field.Select_data).Select(field => field.Field_name.ToString()));
            CommandText = "SELECT " + (fieldList.Length == 0 ? "*" : fieldList) + " FROM " + SelectedDataObject.SimpleName;
        }

        /// <summary>
        /// async void, so nothing awaits it. Every failure, such as no selection, no connection or
        /// an empty statement, is caught below and shown in Status.
        /// </summary>
        private async void run(object sender, string param)
        {
            try
            {
                System.Type objectType = SelectedDataObject.FullType;
                // Cleared first so the grid empties while the new query runs.
                Results = null;
                // Split() with no arguments splits on whitespace, so "select  name from x" yields
                // "SELECT". A first word matching no case changes nothing but the cleared Results.
                switch (CommandText.Trim().Split()[0].ToUpper())
                {
                    case "SELECT":
                        // The grid columns are set up from the statement before the rows arrive.
                        mExecution.BuildResultLayout(CommandText, objectType, mResultColumns, mOutputWidth());
                        Results = await mExecution.ExecuteSelectAsync(CommandText, objectType);
                        Status = Results.Count + " rows";
                        break;
                    case "EXEC":
                        mExecution.BuildResultLayout(CommandText, objectType, mResultColumns, mOutputWidth());
                        Results = await mExecution.ExecuteExecAsync(CommandText, objectType);
                        Status = Results.Count + " rows";
                        break;
                    case "UPDATE":
                        // UPDATE, INSERT and DELETE return a row count only. Results stays null
                        // and the grid stays empty.
                        Status = await mExecution.ExecuteUpdateAsync(CommandText, objectType) + " rows updated";
                        break;
                    case "INSERT":
                        Status = await mExecution.ExecuteInsertAsync(CommandText, objectType) + " rows inserted";
                        break;
                    case "DELETE":
                        Status = await mExecution.ExecuteDeleteAsync(CommandText, objectType) + " rows deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
        }
    }
}
