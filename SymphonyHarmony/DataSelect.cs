/*
 * Runs a Synergy SELECT and holds each matching record as a data object in this list. For a local
 * connector the string-command constructor does all the work at once: it loads the data object's
 * record into a memory area (mMemPnt, mStructureSize), binds where variables, authenticates, then
 * objectInitializer parses, validates and authorizes the command and calls Execute. Execute goes
 * through executeInternal to buildSelectCommand, which opens the file and builds the From and
 * Select objects over that record area, and then to localPutResultsInObject, which copies each
 * match into a new data object. For a remote connector the constructor stops early and
 * RunDataSelect must await objectInitializer, which serializes the whole parser as JSON or BSON,
 * sends it and fills the list from the reply. The static field list is shared by all instances,
 * and Dispose hands the select, from, channel and memory handles to the parser for release.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Symphony.Conductor;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony
{
    /// <summary>
    /// This class represents a Synergy SELECT function call mapped onto a Symphony Data Object.
    /// The following methods are referenced: DataSelect, Execute(), RunDataSelect(). No other 
    /// constructors are supported.
    /// </summary>
    public partial class DataSelect : System.Collections.Generic.List<Conductor.Model.DataObjectBase>, IDisposable
    {
        // *********************************************************************
        // Private fields declarations *****************************************
        // *********************************************************************

        // List of fields queried in a sparse query
        private static System.Collections.Generic.List<String> mLastQueryFieldList;
        /// <summary>
        /// Connection settings; its DBIsLocal flag picks the local or remote path in every method,
        /// and a remote reply can update its ClientGUID.
        /// </summary>
        private DBConnector mConnector;
        /// <summary>
        /// Set only on the remote path, in objectInitializer, and used by putResultsInObject to
        /// send the serialized parser.
        /// </summary>
        private Client.Execution mRemoteComms;
        /// <summary>
        /// Pointer to the record area, returned by the parser when the data object is loaded;
        /// mappedRecord maps it for mStructureSize characters.
        /// </summary>
        private int mMemPnt;
        /// <summary>
        /// Record length of the data object's structure, filled through the out argument in
        /// dataObjectInitializer; it also sets the record size when a relative file is opened.
        /// </summary>
        private int mStructureSize;
        /// <summary>
        /// Holds the command, data object type, select fields, where and order objects and bind
        /// variables; on the remote path the whole object is serialized and sent.
        /// </summary>
        private Core.commandParser mCoreParser;
        /// <summary>
        /// Built by buildSelectCommand; localPutResultsInObject reads its statistics, then disposes
        /// it and sets it back to null.
        /// </summary>
        private Synergex.SynergyDE.Select.Select mSelectObject;
        private Synergex.SynergyDE.Select.From mFromObject;
        /// <summary>
        /// Channel of the opened table file; 0 means no open channel, and localPutResultsInObject
        /// closes it and resets it to 0.
        /// </summary>
        private int mChannelNumber;
        /// <summary>
        /// Passed to the parser when the record is loaded and again to releaseResources in Dispose.
        /// </summary>
        private MemHandles mMemHandles = new MemHandles();

        // Relative descriptor used to map the record area held at mMemPnt
        private static readonly AlphaDesc sMemMapper = AlphaDesc.CreateRelative(0, 1);
        
        // *********************************************************************
        // Public methods ******************************************************
        // *********************************************************************
        /// <summary>
        /// This method instantiate a DataSelect class and execute query returning the DataSelect 
        /// instance result set. It is recommended that you use the result returned from this method 
        /// rather than using any constructors.
        /// </summary>
        /// <param name="connector">DBConnector class handling the keys structures</param>
        /// <param name="selectCommand">Synergy SELECT syntax</param>
        /// <param name="dataObject">An object of type DataObject to access the Cast method.</param>
        /// <param name="whereVars">A variable number of arguments for specifing variables in where clauses.</param>
        /// <returns>This method returns an instance of IEnumerable&lt;DataObject&gt; that can be used to iterate through the SELECT query.</returns>
        public static async System.Threading.Tasks.Task<DataSelect> RunDataSelect([In] DBConnector connector, [In] string selectCommand, [In] Conductor.Model.DataObjectBase dataObject,  [In] params Object[] whereVars)
        {
            // For a local connector the constructor has already run the query, so only the remote
            // case needs the awaited objectInitializer; every failure is traced and rethrown as a
            // DataException carrying the message.
            try
            {
                // Throws here if dataObject is null, before any connection work is done.
                var dataSelect = new DataSelect(connector, selectCommand, dataObject, whereVars);
                // Does the connector have remote connection information
                if(dataSelect.isRunningRemote)
                {
                    // The remote query runs only here, because the constructor skips it when the
                    // connector is not local.
                    await dataSelect.objectInitializer(connector, selectCommand);
                }
                return dataSelect;
            }
            catch (AggregateException ae)
            {
                // Task failures arrive wrapped, so the inner exception's message is the one traced
                // and passed on.
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::RunDataSelect, exception is : " + ae.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ae.InnerException);
                throw new DataException("HARMONY-EXCEPTION", ae.InnerException.Message);
            }
            catch(Exception e)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::RunDataSelect, exception is : " + e.Message, true);
                Core.Tracing.TraceInstance.WriteException(e);
                throw new DataException("HARMONY-EXCEPTION", e.Message);
            }
        }

        #region internalProperties
        // Return the field list from the last call to SelectFields
        public static System.Collections.Generic.List<String> LastQueryFieldList
        {
            get
            {
                // Static, so it reflects the last buildSelectCommand of any instance, and it is
                // null when all fields were selected.
                return mLastQueryFieldList;
            }
        }
        #endregion
        #region internalMethods

        // Property is used by the Generic LINQ extension class
        internal Boolean isRunningRemote
        {
            get
            {
                // Inverse of DBIsLocal; true sends the query through the remote client.
                return !mConnector.DBIsLocal;
            }
        }

        /// <summary>
        /// This method serves as a class file constructor. Aimed for internal use only. Primarily used from for LINQ query expression. Only initialise the variables and set up for first query.
        /// </summary>
        /// <param name="connector">DBConnector class handling the keys structures</param>
        /// <param name="parser">Command parser holding the command to execute</param>
        internal DataSelect([In] DBConnector connector, [In] Core.commandParser parser)
        {
            // This constructor takes a parser that already holds the command and the data object
            // type, and it works only against local data.
            mConnector = connector;
            mCoreParser = parser;

            if (mConnector.DBIsLocal == false)
                throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for Remote data access.");

            // When authentication is on, the connector's credentials and token are checked against
            // its ClientID parsed as a GUID; they go by ref, so the call can change them on the
            // connector.
            Server.Authentication auth = new Server.Authentication();
            if (auth.AuthenticationEnabled == true)
            {
                Guid guid;
                Guid.TryParse(connector.ClientID, out guid);
                string clientID = guid.ToString();
                string error = auth.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, guid);

                // Any non-empty error text means the connection was refused.
                if (string.IsNullOrEmpty(error) == false)
                    throw new DataException("HARMONY-AUTHFAIL", error);
            }

            try
            {
                // Sometimes the DataObject passed back from InitializeParser when LINQ syntax is used
                // seems to go out of scope before we see it here. We need a local instance of the DataObject
                // so this is what we are going to do.

                Conductor.Model.DataObjectBase localDataObject = (Conductor.Model.DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject);

                // The record area has to be loaded first, because Execute builds the where and
                // order objects against mMemPnt and mStructureSize.
                dataObjectInitializer(connector, localDataObject);
                // Wait blocks until the query has finished, and any fault arrives as an
                // AggregateException.
                objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
            }
            catch (AggregateException ae)
            {
                // Releases whatever the data object load and the query allocated before the error
                // is rethrown.
                Dispose();
                throw new DataException("HARMONY-EXCEPTION", ae.InnerException.Message);
            }
            catch (DataException de)
            {
                throw new DataException("HARMONY-EXCEPTION", de.Message);
            }
            catch (Exception e)
            {
                throw new DataException("HARMONY-EXCEPTION", e.Message);
            }
        }

        /// <summary>
        /// This method serves as a class file constructor. Aimed for internal use only. Only initialise the variables and set up for first query.
        /// </summary>
        /// <param name="dataObject">An object of type DataObject to access the Cast method.</param>
        /// <param name="selectCommand">Synergy SELECT syntax</param>
        /// <param name="connector">DBConnector class handling the keys structures</param>
        internal DataSelect([In] DBConnector connector, [In] string selectCommand, [In] Conductor.Model.DataObjectBase dataObject, [In] params Object[] whereVars)
        {
            // Rejected at once, since both the record area and the result type come from this
            // object.
            if (dataObject == null)
                throw new DataException("HARMONY-NULLDATAOBJECT", "Null Data Object argument suppied");
            
            mConnector = connector;
            // A fresh parser for this connector, marked as a selection before it parses anything.
            mCoreParser = new Core.commandParser(mConnector);
            mCoreParser.CommandToExecute = selectCommand;
            mCoreParser.CommandType = Enumerations.TypeOfCommand.Selection;
            
            // Loads the record area before the bind variables and the query, which build on it.
            dataObjectInitializer(connector, dataObject);

            // Bind any where variables
            if (whereVars != null && whereVars.Length > 0)
            {
                // Bind variables are stored as strings in argument order, so their positions must
                // match the placeholders in the where clause.
                mCoreParser.InitBindVarialbes();

                for (int x = 0; x <= whereVars.Length - 1; x++)
                    mCoreParser.AddBindVariable(whereVars[x].ToString());
            }

            // A remote connector skips everything below; its query runs only when RunDataSelect
            // awaits objectInitializer.
            if (mConnector.DBIsLocal == true)
            {
                Server.Authentication auth = new Server.Authentication();
                if (auth.AuthenticationEnabled == true)
                {
                    Guid guid;
                    Guid.TryParse(connector.ClientID, out guid);
                    string error = auth.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, guid);

                    if (string.IsNullOrEmpty(error) == false)
                    {
                        // Releases the record area's memory handles, since the instance is
                        // discarded when the constructor throws.
                        Dispose();
                        throw new DataException("HARMONY-AUTHFAIL", error);
                    }
                }

                try
                {
                    // Blocks until the local query has filled the list.
                    objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
                }
                catch (AggregateException ae)
                {
                    Dispose();
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect: Exceution is : " + ae.InnerException.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ae.InnerException);
                    throw new DataException("HARMONY-EXCEPTION", ae.InnerException.Message);
                }
            }
        }

        #endregion

        #region privateMethods

        /// <summary>
        /// Shared by both constructors and RunDataSelect: it parses the command, checks that it is
        /// a SELECT, then runs it remotely with executeAsync or locally with Execute.
        /// </summary>
        private async System.Threading.Tasks.Task objectInitializer([In] DBConnector connector, [In] string selectCommand)
        {
            Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer");

            // A missing connector gets a new parser along with it, so the parse below always has
            // one.
            if (mConnector == null)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer, mConnect is NULL");
                // when objectInitializer is invoked from RunDataSelect()
                mConnector = connector;
                mCoreParser = new Core.commandParser(mConnector);
            }

            // Are we running remote or local ?
            if (mConnector.DBIsLocal == false)
            {
                try
                {
                    // The remote client is made before the parse so that executeAsync and
                    // putResultsInObject can use it.
                    mRemoteComms = new Client.Execution(mConnector);
                    mCoreParser.parseCommand(selectCommand, false);

                    // Checked after parsing, because parseCommand can change the command type from
                    // the command text.
                    if (mCoreParser.CommandType != Enumerations.TypeOfCommand.Selection)
                        throw new DataException("HARMONIC-NOTSELCMD", "Command provided is not a SELECT operation.");

                    await executeAsync();
                }
                catch (Exception ex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer, exception is : " + ex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex);
                    throw new DataException("HARMONY-EXCEPTION", ex.Message);
                }
            }
            else
            {
                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer, command is : " + selectCommand, true);
                    // Local checks run in a fixed order: command type, then at least one select
                    // field, then a table name, and only then authorization.
                    mCoreParser.parseCommand(selectCommand, true);

                    if (mCoreParser.CommandType != Enumerations.TypeOfCommand.Selection)
                        throw new DataException("HARMONIC-NOTSELCMD", "Command provided is not a SELECT operation.");

                    if (mCoreParser.SelectFields.Count == 0)
                        throw new DataException("HARMONIC-NOFLDDEF", "No selection fields have been defined.");

                    if (string.IsNullOrEmpty(mCoreParser.TableName))
                        throw new DataException("HARMONIC-TBLFILENOTDEF", "Table or file name is not defined or cannot be determined.");

                    // Per-request authorization checks whether this client may read the named
                    // table and the requested fields.
                    Server.Authentication auth = new Server.Authentication();
                    if (auth.AuthenticationEnabled == true)
                    {
                        Guid guid;
                        Guid.TryParse(connector.ClientID, out guid);
                        string error = auth.AuthenticateSelectRequest(guid, mCoreParser.TableName, mCoreParser.SelectFields);

                        if (string.IsNullOrEmpty(error) == false)
                            throw new DataException("HARMONY-SELECTAUTHFAIL", error);
                    }

                    // Runs the query at once; when it returns, the list holds the results.
                    Execute();
                }
                catch (InvalidOperationException ioe)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer, exception is: " + ioe.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ioe);
                    throw new DataException("HARMONY-TMMNOTFOUND", "Table mapping method can not be found: " + mCoreParser.CoreInitializer.DBMapperMethod);
                }
                catch (Exception ex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::objectInitializer, exception is: " + ex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex);
                    throw new DataException("HARMONY-EXCEPTION", ex.Message);
                }
            }
        }

        /// <summary>
        /// Retrieves rows from the specified table. http://www.synergyde.com/help/Content/SynergyNet/HtmlHelp/910Char/index.html?content=../910says/Select_Method.html
        /// </summary>
        private async System.Threading.Tasks.Task executeAsync()
        {
            // Remote only; local callers must use the blocking Execute.
            if (mConnector.DBIsLocal == true)
                throw new DataException("HARMONY-INVALIDONLOCAL", "Invalid call for local data access, use Execute() method");

            try
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::ExecuteAsync await executeInternal()");
                await executeInternal();
            }
            catch (AggregateException ae)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::ExecuteAsync exception" + ae.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ae.InnerException);
                throw new DataException("HARMONY-EXCEPTION", ae.InnerException.Message);
            }
        }

        internal void Execute()
        {
            // Local only; remote callers must go through RunDataSelect.
            if (mConnector.DBIsLocal == false)
                throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for remote data access, use RunDataSelect() static method");

            // An exception inside the async method is stored on the task and comes back from Wait
            // inside an AggregateException, which the catch below unwraps.
            System.Threading.Tasks.Task taskResult = executeInternal();

            try
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::Execute do taskResult.Wait()");
                taskResult.Wait();
            }
            catch (AggregateException ae)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::Execute : " + ae.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ae.InnerException);
                throw new DataException("HARMONY-EXCEPTION", ae.InnerException.Message);
            }
        }


        private async System.Threading.Tasks.Task executeInternal()
        {
            Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::executeInternal");

            //If the select object is already initialized with data, return right away.
            if (this.Count > 0)
                return;

            if (mConnector.DBIsLocal == false)
            {
                // Names the operation on the call matrix, which goes to the server with the
                // serialized parser.
                mCoreParser.CallMatrix.Method_name = "SELECT";
                await putResultsInObject();
            }
            else
            {
                // The where and order objects are built against the mapped record area, and this
                // has to happen before buildSelectCommand, which passes them to the Select object.
                mCoreParser.buildWhereClause(mStructureSize, mMemPnt);
                mCoreParser.buildOrderByObject(mStructureSize, mMemPnt);
                buildSelectCommand();
                // Initizalize the object with the result set
                await putResultsInObject();
            }
        }

        // Maps the record area held at mMemPnt for the current structure size
        private AlphaDesc mappedRecord()
        {
            // Copies the static relative descriptor, narrows it to characters 1 through
            // mStructureSize and maps it onto mMemPnt; each call makes a fresh descriptor over
            // that same area.
            return (AlphaDesc)SysRoutines.hatm1((AlphaDesc)sMemMapper.CopyDesc().RelRangeNC(1, mStructureSize), mMemPnt);
        }

        // Set the data object type and load its record into the record area
        private void dataObjectInitializer([In] DBConnector connector, [In] Conductor.Model.DataObjectBase dataObject)
        {
            // The parser loads the data object's record, returns the area pointer and reports the
            // record length through mStructureSize.
            mMemPnt = mCoreParser.dataObjectInitializer(dataObject, mMemHandles, out mStructureSize);
        }

        private void buildSelectCommand()
        {
            int status = 0;
            int channel = 0;

            if (mConnector.DBIsLocal == true)
            {
                // Sets two logicals for local runs; the second points at the call matrix's select
                // logging file, which localPutResultsInObject later reads into the trace and then
                // deletes.
                SysRoutines.s_setlog(Literals.AlphaLiteral103, Literals.AlphaLiteral104, IntegerDesc.WrapDesc(ref status));
                SysRoutines.s_setlog(Literals.AlphaLiteral105, AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec), IntegerDesc.WrapDesc(ref status));
            }

            bool threadHasRunOnce = Conductor.Static.ThreadSafe.ThreadHasRunOnce;
            mChannelNumber = Literals.IntegerLiteral91;

            try
            {
                // A From object left from an earlier build is disposed before the file is opened
                // again.
                if (mFromObject != null)
                    mFromObject.Dispose();

                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::buildSelectCommand: Attempt open INDEX file");
                    // The first open attempt is the one traced as INDEX; if it throws
                    // FileIOException, the handler tries again as a relative file.
                    SysRoutines.ioopen(IntegerDesc.WrapDesc(ref channel), Literals.AlphaLiteral120, AlphaDesc.Cnvrt(mCoreParser.TableName));
                    mChannelNumber = channel;
                    Core.Tracing.TraceInstance.Write((Literals.AlphaLiteral121 + SysRoutines.f_isinfoa(((VariantDesc)mChannelNumber).ToNumericParam(), Literals.AlphaLiteral122, VariantDesc.notPassedDecimal, VariantDesc.notPassedDecimal)).ToString());
                }
                catch (Synergex.SynergyDE.FileIOException)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::buildSelectCommand: Attempt open RELATIVE file");
                    // The relative open sets the record size to mStructureSize, so each record
                    // read matches the data object's structure length.
                    SysRoutines.ioopen(IntegerDesc.WrapDesc(ref channel), Literals.AlphaLiteral123, AlphaDesc.Cnvrt(mCoreParser.TableName), new SysRoutines.SynIoQual().SetRecsiz(mStructureSize));
                    mChannelNumber = channel;

                    //Get the full filename from the channel
                    AlphaDesc fName = new AlphaDesc(255);
                    SysRoutines.s_filnm(((VariantDesc)mChannelNumber).ToNumericParam(), fName, VariantDesc.notPassedDecimal);
                    Core.Tracing.TraceInstance.Write((Literals.AlphaLiteral121 + SysRoutines.f_atrim(fName)).ToString());
                }
            }
            catch (Exception ex)
            {
                // If both opens fail, the error is reported as file not found for the table name,
                // with the original exception kept as the inner one.
                Core.Tracing.TraceInstance.Write("HARMONY-DataSelect::buildSelectCommand : " + ex.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex);
                throw new DataException("HARMONY:FILENOTFND", string.Format("File not found : {0}", mCoreParser.TableName), ex);
            }

            Core.FileHookManagment fhmanager = new Core.FileHookManagment(mChannelNumber);
            // The From object reads from the open channel into the mapped record area, so each
            // match lands where mappedRecord can read it.
            mFromObject = new Synergex.SynergyDE.Select.From(((VariantDesc)mChannelNumber).ToNumericParam(), mappedRecord());

            // The where clause is optional; the order object is passed either way.
            if (mCoreParser.WhereClause != null)
                mSelectObject = new Synergex.SynergyDE.Select.Select(mFromObject, mCoreParser.WhereClause, mCoreParser.OrderObject);
            else
                mSelectObject = new Synergex.SynergyDE.Select.Select(mFromObject, mCoreParser.OrderObject);


            // This is a sparse query; its field list is built here and then published whole
            System.Collections.Generic.List<string> queryFieldList = null;

            // In a sparse query only the non-hidden fields are published by language name, but
            // SparseRecord still gets an argument array built from every select field.
            if (mCoreParser.DoingAllFields == false)
            {
                queryFieldList = new System.Collections.Generic.List<string>();
                Types.FieldDataDefinition field = null;


                foreach (Types.FieldDataDefinition typesField in mCoreParser.SelectFields)
                {
                    field = typesField;

                    if (field.HiddenField == false)
                        queryFieldList.Add(field.LanguageName);
                }

                mSelectObject.SparseRecord(mCoreParser.buildVarArgArray(mappedRecord(), mCoreParser.SelectFields));
            }
            // Always overwritten, so a query that selects all fields resets the shared list to
            // null.
            mLastQueryFieldList = queryFieldList;
        }

        private async System.Threading.Tasks.Task putResultsInObject()
        {
            // Make sure we are starting from scratch
            this.Clear();

            if (mConnector.DBIsLocal == true)
            {
                localPutResultsInObject();
            }
            else // running remote
            {
                // Begins as a failure response; both branches below replace it with the server's
                // reply.
                Server.RemoteResponse response = new Server.RemoteResponse();
                response.ExceptionOccured = true;
                response.ExceptionDetails = new DataException("HARMONY-NOSERVER", "No server response");

                if (mConnector.ForceJSON == true)
                {
                    // The same contract resolver is used for serializing the parser and for
                    // reading the reply.
                    Newtonsoft.Json.Serialization.IContractResolver iContractResolver = new Core.ContractResolver();
                    string jsonSerializedDataObject;

                    // The whole parser, with its command, fields and bind variables, is sent as
                    // one JSON string, and the reply comes back as a RemoteResponse in JSON.
                    jsonSerializedDataObject = Newtonsoft.Json.JsonConvert.SerializeObject(mCoreParser, new Newtonsoft.Json.JsonSerializerSettings() { ContractResolver = iContractResolver });

                    System.Diagnostics.Debug.WriteLine("(JSON)Making the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    string jsonReply = await mRemoteComms.Call(mConnector.ClientGUID, jsonSerializedDataObject);
                    System.Diagnostics.Debug.WriteLine("(JSON)Returned from the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    System.Diagnostics.Debug.WriteLine("(JSON)Starting deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    response = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.RemoteResponse>(jsonReply, new Newtonsoft.Json.JsonSerializerSettings() { ContractResolver = iContractResolver });
                    System.Diagnostics.Debug.WriteLine("(JSON)Finished deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                }
                else
                {
                    Newtonsoft.Json.Serialization.IContractResolver iContractResolver = new Core.ContractResolver();

                    System.Diagnostics.Debug.WriteLine("(BSON)Start to serialize the command: " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    // The code is supposed to use a static method to serialize the data object, but something is blocking so 
                    // decided to mimic the Newtonsoft JsonConvert.SerializeObject method instead. Turned out to be fairly simple.
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        // The BSON path writes the parser into a memory stream and sends that
                        // stream; the reply is a base64 string that is decoded and then read back
                        // as BSON.
                        using (Newtonsoft.Json.Bson.BsonDataWriter writer = new Newtonsoft.Json.Bson.BsonDataWriter(ms))
                        {
                            Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
                            serializer.ContractResolver = iContractResolver;
                            serializer.Serialize(writer, mCoreParser);

                            System.Diagnostics.Debug.WriteLine("(BSON)End of serialize the command: " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                            System.Diagnostics.Debug.WriteLine("(BSON)Making the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));


                            string base64BSONMessage = await mRemoteComms.Call(mConnector.ClientGUID, ms);


                            System.Diagnostics.Debug.WriteLine("(BSON)Returned from the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                            // Convert.FromBase64String throws a FormatException if the reply is
                            // not valid base64.
                            byte[] buffer = Convert.FromBase64String(base64BSONMessage);

                            using (System.IO.MemoryStream ms2 = new System.IO.MemoryStream(buffer))
                            {
                                using (Newtonsoft.Json.Bson.BsonDataReader reader = new Newtonsoft.Json.Bson.BsonDataReader(ms2))
                                {
                                    Newtonsoft.Json.JsonSerializer serializer2 = new Newtonsoft.Json.JsonSerializer();
                                    serializer2.ContractResolver = iContractResolver;
                                    System.Diagnostics.Debug.WriteLine("(BSON)Starting deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                                    response = serializer2.Deserialize<Server.RemoteResponse>(reader);
                                    System.Diagnostics.Debug.WriteLine("(BSON)Finished deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                                }
                            }
                        }
                    }
                }

                // The server can assign a client GUID; it is stored on both the parser and the
                // connector so that later calls send it back.
                if (string.IsNullOrEmpty(response.ClientGUID) == false)
                {
                    mCoreParser.ClientGUID = response.ClientGUID;
                    mConnector.ClientGUID = response.ClientGUID;
                }

                // A failure flagged by the server is rethrown here with the server's message, and
                // no rows are added.
                if (response.ExceptionOccured == true)
                    throw new DataException("HARMONY-EXCEPTION", response.ExceptionDetails.Message);

                if (response.CollectionObject != null)
                {
                    Conductor.Model.DataObjectBase dataObject;
                    dataObject = (Conductor.Model.DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject);

                    // Each returned object is cast to DataObjectBase and added in the order the
                    // server sent it.
                    foreach (Object obj in response.CollectionObject)
                    {
                        dataObject = (Conductor.Model.DataObjectBase)obj;
                        this.Add(dataObject);
                    }
                }
            }
        }

        private void localPutResultsInObject()
        {
            Synergex.SynergyDE.Select.AlphaEnumerator selectEnum = null;
            Conductor.Model.DataObjectBase dataObject;
            // Ten-character buffer that receives the record file address of each match.
            AlphaDesc grfa = new AlphaDesc(10);
            int currentCount = 0;

            try
            {
                selectEnum = mSelectObject.GetEnumerator();

                // The loop stops once the count goes past TopCount, where 0 means no limit. For
                // example, with TopCount 3 the fourth match is stored and counted as 4, the loop
                // breaks, and three objects are in the list.
                while (selectEnum.MoveNext())
                {
                    mappedRecord().Store(selectEnum.Current);
                    currentCount += 1;

                    if (mCoreParser.TopCount != 0 && currentCount > mCoreParser.TopCount)
                        break;

                    // The parser's clearTheDataArea is applied to the record area before its text
                    // is copied into the new data object.
                    mCoreParser.clearTheDataArea(mappedRecord());
                    dataObject = (Conductor.Model.DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject);
                    // Each data object gets the whole record as a string plus its record file
                    // address, which is copied from the enumerator.
                    dataObject.SynergyRecord = mappedRecord().ToString();
                    Synergex.SynergyDE.Select.Select.GetEnum(selectEnum).CurrentRFA(grfa);
                    dataObject.GlobalRFA = grfa;
                    this.Add(dataObject);
                }
            }
            finally
            {
                //Free array descriptors
                if (selectEnum != null)
                    selectEnum.Dispose();
            }

            // The optimization flag, order-by flag and query string have to be copied to the call
            // matrix before Dispose, because the Select object is released right after.
            if (mSelectObject != null)
            {
                mCoreParser.CallMatrix.Select_optimized = mSelectObject.isOptimized;
                mCoreParser.CallMatrix.Select_order_by = mSelectObject.isOrderedBy;
                mCoreParser.CallMatrix.Select_query_string = mSelectObject.QueryString;
                mSelectObject.Dispose();
                mSelectObject = null;
            }

            if (mFromObject != null)
            {
                mFromObject.Dispose();
                mFromObject = null;
            }

            // The channel is closed once and reset to 0, so Dispose sees no open channel
            // afterwards.
            if (mChannelNumber != 0)
            {
                SysRoutines.ioclose(mChannelNumber);
                mChannelNumber = 0;
            }

            //Trace the query to a temporary file
            try
            {
                // If the select logging file exists, its lines are copied into the trace between
                // start and end markers.
                if (File.Exists(mCoreParser.CallMatrix.Select_logging_file_spec))
                {
                    Core.Tracing.TraceInstance.Write("******** SELECT trace start **********");
                    DecimalDesc channel = new DecimalDesc(4);
                    AlphaDesc inBuf = new AlphaDesc(2000);
                    SysRoutines.ioopen(channel, AlphaDesc.Cnvrt("i"), AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec));
                    try
                    {
                        // Putting EOF in the I/O error list makes ioreads return EOF instead of
                        // throwing at the end of the file, and that return value ends the loop.
                        while (SysRoutines.ioreads(channel.ToInt(), inBuf, new SysRoutines.SynIoQual().SetIoErrorList(new short[] { SysRoutines.SynIo.EOF })) != SysRoutines.SynIo.EOF)
                        {
                            Core.Tracing.TraceInstance.Write(SysRoutines.f_atrim(inBuf).ToString());
                        }
                    }
                    finally
                    {
                        // The log channel is closed even if a read fails partway through the file.
                        SysRoutines.ioclose(channel.ToInt());
                    }
                    Core.Tracing.TraceInstance.Write("******** SELECT trace end  ***********");
                }
            }
            catch (Exception)
            {
                // Swallow any file access exceptions as it will mean that we were not able to
                // read the select tracking log and we don't want to fail the select because
                // our tracking had an issue.
            }
            finally
            {
                //make sure we always delete the select tracking file if it exists
                try
                {
                    // This runs in finally, so the log file is deleted whether or not reading it
                    // worked, and the next query starts without it.
                    if (File.Exists(mCoreParser.CallMatrix.Select_logging_file_spec))
                        SysRoutines.s_delet(AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec));
                }
                catch (Exception)
                {
                    // Swallow any file access exceptions as it will mean that we were not able to
                    // access the file, such as it does not exist etc..
                }
            }
        }

        public void Dispose()
        {
            // After a completed local query, the select, from and channel values are already null
            // and 0, so only the memory handles are left for the parser to release.
            Core.commandParser.releaseResources(mSelectObject, mFromObject, mChannelNumber, mMemHandles);
        }
        #endregion
    }
}
