/*
 * Deletes records from a Synergy data file on behalf of a data object, either locally through a
 * Synergy Select over an opened channel or by sending the parsed command to a remote server and
 * reading back the count. RunDataDelete builds an instance whose constructor fills a
 * commandParser, binds the where variables and, for a local connection, authenticates and runs
 * objectInitializer to completion; for a remote connection RunDataDelete awaits objectInitializer
 * itself. objectInitializer checks that the command parses as a deletion, then goes through
 * Execute (local) or executeAsync (remote) to executeInternal and putResultsInObject. The instance
 * shares the parser, the mapped record area, an unmanaged block holding the channel number, and
 * the Select and From objects, and stores its result in mDeleteCount.
 */
using Symphony.Harmony.Core;
using Synergex.SynergyDE;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Symphony.Harmony
{
    public partial class DataDelete
        : IDisposable
    {
        /// <summary>
        /// Connection details; DBIsLocal is read at each stage to choose the local or remote path,
        /// and ClientGUID is replaced when a remote reply carries a new one.
        /// </summary>
        private DBConnector mConnector;
        /// <summary>
        /// Created only on the remote path in objectInitializer, and used by putResultsInObject to
        /// send the serialized parser to the server.
        /// </summary>
        private Harmony.Client.Execution mRemoteComms;

        /// <summary>
        /// Record-area handle returned by the parser's dataObjectInitializer; together with
        /// mStructureSize it is passed to hatm1 to view the record bytes, and buildWhereClause may
        /// change both through ref.
        /// </summary>
        private int mMemPnt;
        private int mStructureSize;
        /// <summary>
        /// Holds the command text, command type, table name, bind variables, where clause and call
        /// matrix; on the remote path this whole object is what gets serialized and sent.
        /// </summary>
        private Harmony.Core.commandParser mCoreParser;
        /// <summary>
        /// The Select and From objects are built by buildDeleteCommand and disposed, then set to
        /// null, once the local delete finishes.
        /// </summary>
        private Synergex.SynergyDE.Select.Select mSelectObject;
        private Synergex.SynergyDE.Select.From mFromObject;
        /// <summary>
        /// Set from FileHookManagment after the file is opened; when true, localPutResultsInObject
        /// deletes record by record instead of making one Select.Delete call.
        /// </summary>
        private bool mHookInOperation = false;

        /// <summary>
        /// Filled either from the remote reply or by the local delete; executeInternal does its
        /// work only while this is still zero.
        /// </summary>
        private int mDeleteCount = 0;
        public int DeleteCount { get { return mDeleteCount; } }

        /// <summary>
        /// Eight-byte unmanaged block from malloc2 whose first four bytes hold the channel number
        /// through mChannelNumber; only the finalizer frees it.
        /// </summary>
        private IntPtr memoryPointer;
        private IntegerDesc mChannelNumber;
        /// <summary>
        /// Handles the parser allocates for the record area, released in Dispose through
        /// releaseResources.
        /// </summary>
        private MemHandles mMemHandles = new MemHandles();

        /*******************************************************/
        /// <summary>
        /// Perform a single request to delete a record by running a command
        /// </summary>
        /// <param name="connector">DBConnector object with the connection details</param>
        /// <param name="deleteCommand">Command to execute</param>
        /// <param name="dataObject">Data object for return purpose</param>
        /// <param name="whereVars">variables to use in the command</param>
        /// <returns>number of records deleted</returns>
        public static async Task<int> RunDataDelete(
                                                    [In] DBConnector connector
                                                    , [In] String deleteCommand
                                                    , [In] Symphony.Conductor.Model.DataObjectBase dataObject
                                                    , [In] params Object[] whereVars
                                                )
        {
            // Every failure leaves this method as a DataException with code HARMONY-EXCEPTION; an
            // AggregateException is unwrapped first so the message is that of the inner failure.
            try
            {
                // For a local connection the constructor performs the whole delete; for a remote
                // one it only prepares the parser, so the delete still has to be run below. The
                // using declaration calls Dispose when the method returns or throws.
                using var dataDelete = new DataDelete(connector, deleteCommand, dataObject, whereVars);

                // Remote work is awaited here rather than blocked on, unlike the local path, which
                // waited inside the constructor.
                if (dataDelete.isRunningRemote)
                    await dataDelete.objectInitializer(connector, deleteCommand);

                // For example a local delete that removes 3 records returns 3; a remote call
                // returns the IntValue of the last item in the reply collection, or 0 if the reply
                // had none.
                return dataDelete.mDeleteCount;
            }
            catch (AggregateException ex)
            {
                // An AggregateException here comes from the .Wait() calls inside the constructor.
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::RunDataUpdate, exception is : " + ex.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex.InnerException);

                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
            catch (Exception ex)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::RunDataUpdate, exception is : " + ex.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex);

                throw new DataException("HARMONY-EXCEPTION", ex.Message);
            }
        }

        /*******************************************************/
        /// <summary>
        /// True when the data is accessed through a remote server
        /// </summary>
        internal bool isRunningRemote
        {
            // Read from the connector on each access, so it follows any change to DBIsLocal.
            get { return !mConnector.DBIsLocal; }
        }


        /*******************************************************/
        /// <summary>
        /// Run a remote function or process an object
        /// </summary>
        /// <param name="connector">DBConnector object with the connection details</param>
        /// <param name="parser">commandParser object</param>
        internal DataDelete(
                                [In] DBConnector connector
                                , [In] commandParser parser
                            )
        {
            // Runs an already built commandParser; this constructor accepts only local
            // connections.
            bool doAuthentication = true;

            // In a newly built instance the pointer is still zero, so each instance allocates its
            // own channel block here.
            if (memoryPointer == IntPtr.Zero)
                InitializeRecord();

            mConnector = connector;
            mCoreParser = parser;

            // A remote connector is rejected with HARMONY-INVALIDONREMOTE before any
            // authentication takes place.
            int isRemote = 1;
            if (mConnector.DBIsLocal)
                isRemote = 0;

            if (isRemote != 0)
                throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for Remote data access.");

            // Authentication happens only when the server reports AuthenticationEnabled as true;
            // the ref arguments let AuthenticateConnection change the connector's user name,
            // password and token.
            int authenticationOff = 1;
            Harmony.Server.Authentication authenticationObject = new Harmony.Server.Authentication();
            if (authenticationObject.AuthenticationEnabled == doAuthentication)
                authenticationOff = 0;

            if (authenticationOff == 0)
            {
                // If ClientID is not a valid GUID, TryParse leaves clientGUID as Guid.Empty and
                // that value is what gets passed on.
                var parsedGUID = Guid.TryParse(connector.ClientID, out var clientGUID);

                var authenticationResult = authenticationObject.AuthenticateConnection(ref connector.DBUserName,
                                                                                        ref connector.DBPassword,
                                                                                        ref connector.DBAuthToken,
                                                                                        clientGUID);
                // A non-empty string from the authenticator means failure, and that string becomes
                // the exception message.
                if (!String.IsNullOrEmpty(authenticationResult))
                    throw new DataException("HARMONY-AUTHFAIL", authenticationResult);
            }

            try
            {
                // The parser's DataObject type is instantiated with its parameterless constructor;
                // if it has none or does not derive from DataObjectBase, the exception is turned
                // into a DataException below.
                Conductor.Model.DataObjectBase typedObject = (Conductor.Model.DataObjectBase)(Activator.CreateInstance(mCoreParser.DataObject));
                dataObjectInitializer(connector, typedObject);
                // Wait blocks until the parse, authorization and delete finish; failures surface
                // as an AggregateException.
                objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
            }
            catch (AggregateException ex)
            {
                // Releases the select, channel and handles before turning the inner exception into
                // a DataException.
                Dispose();
                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
            catch (DataException dbex)
            {
                // The original DataException code is replaced by HARMONY-EXCEPTION; only its
                // message is kept.
                throw new DataException("HARMONY-EXCEPTION", dbex.Message);
            }
            catch (Exception ex)
            {
                throw new DataException("HARMONY-EXCEPTION", ex.Message);
            }

        }


        /*******************************************************/
        /// <summary>
        /// Run a delete command
        /// </summary>
        /// <param name="connector">DBConnector obj</param>
        /// <param name="deleteCommand">Delete command</param>
        /// <param name="dataObject">data object to store the result</param>
        /// <param name="whereVars">bind variables</param>
        internal DataDelete(
                                    [In] DBConnector connector
                                    , [In] String deleteCommand
                                    , [In] Conductor.Model.DataObjectBase dataObject
                                    , [In] params Object[] whereVars
                                )
        {
            // Main constructor used by RunDataDelete for both local and remote connections.
            bool doAuthentication = true;

            if (memoryPointer == IntPtr.Zero)
                InitializeRecord();

            // A null data object is rejected before any parser is built, because the parser and
            // record area are derived from it.
            if (dataObject == null)
                throw new DataException("HARMONY-NULLDATAOBJECT", "Null Data Object argument suppied");

            mConnector = connector;

            // Command text and type are set directly here, but objectInitializer parses the text
            // again and checks the parsed type is Deletion.
            mCoreParser = new Harmony.Core.commandParser(mConnector, dataObject);
            mCoreParser.CommandToExecute = deleteCommand;
            mCoreParser.CommandType = Harmony.Enumerations.TypeOfCommand.Deletion;

            // The record area must be mapped before the bind variables and before buildWhereClause
            // reads mMemPnt and mStructureSize.
            dataObjectInitializer(connector, dataObject);

            /// --------------------------------------------------------
            /// sort out bind variables
            /// 
            int haveWhereVars = 1;
            // With params and no arguments whereVars is an empty array, not null; either case
            // leaves haveWhereVars at 0 and no bind variables are set.
            if (whereVars == null)
                haveWhereVars = 0;

            if (haveWhereVars != 0)
            {
                int whereVarsNotEmpty = 1;
                if (whereVars.Length <= 0)
                    whereVarsNotEmpty = 0;

                // The bitwise AND leaves 1 only when the array is both non-null and non-empty.
                haveWhereVars = haveWhereVars & whereVarsNotEmpty;
            }

            if (haveWhereVars != 0)
            {
                // Bind variables are reset, then each argument is added in order as its ToString
                // text; for example (42, "A") adds "42" then "A". A null element throws at
                // ToString.
                mCoreParser.InitBindVarialbes();
                for (int idx = 0; idx <= whereVars.Length - 1; idx += 1)
                {
                    mCoreParser.AddBindVariable(whereVars[idx].ToString());
                }
            }

            /// --------------------------------------------------------
            if (mConnector.DBIsLocal == true)
            {
                // Only local connections authenticate and run here; a remote connection skips both
                // and RunDataDelete runs it.
                Harmony.Server.Authentication authenticationObject = new Harmony.Server.Authentication();
                if (authenticationObject.AuthenticationEnabled == doAuthentication)
                {
                    var parsedGUID = Guid.TryParse(connector.ClientID, out var clientGUID);

                    var authenticationResult = authenticationObject.AuthenticateConnection(ref connector.DBUserName,
                                                                                            ref connector.DBPassword,
                                                                                            ref connector.DBAuthToken,
                                                                                            clientGUID);
                    if (!String.IsNullOrEmpty(authenticationResult))
                    {
                        // Resources are released before the authentication failure is thrown.
                        Dispose();
                        throw new DataException("HARMONY-AUTHFAIL", authenticationResult);
                    }
                }

                try
                {
                    // Runs parse, authorization and the delete synchronously; the local path of
                    // objectInitializer has no pending awaits.
                    objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
                }
                catch (AggregateException ex)
                {
                    Dispose();
                    // The inner exception is traced before being rethrown as a DataException.
                    Core.Tracing.TraceInstance.Write("HARMONY-DataDelete: Exceution is : " + ex.InnerException.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex.InnerException);

                    throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
                }
            }
        }


        /*******************************************************/
        /// <summary>
        /// Allocate and clear the record that holds the channel number
        /// </summary>
        private void InitializeRecord()
        {
            // Eight unmanaged bytes are allocated and zeroed by assigning a default RecordBlock,
            // then a four-byte integer descriptor is laid over offset 0 to hold the channel.
            memoryPointer = SysRoutines.malloc2(8);
            SysUtil2.MakeRef<RecordBlock>(memoryPointer) = default(RecordBlock);
            mChannelNumber = new IntegerDesc(memoryPointer, 0, 4);
        }

        ~DataDelete()
        {
            // Dispose does not free this block, so the finalizer is the only place it is returned.
            SysRoutines.free2(memoryPointer, 8);
        }

        /*******************************************************/
        /// <summary>
        /// Set the data object type and load its record into the record area
        /// </summary>
        private void dataObjectInitializer([In] DBConnector connector, [In] Conductor.Model.DataObjectBase dataObject)
        {
            // The parser maps the data object's record into mMemHandles, returning the record
            // handle and its size through out.
            mMemPnt = mCoreParser.dataObjectInitializer(dataObject, mMemHandles, out mStructureSize);
        }

        /*******************************************************/
        /// <summary>
        /// Release the select, the channel and the record area
        /// </summary>
        public void Dispose()
        {
            // Fields may already be null or the channel zero if localPutResultsInObject has
            // released them.
            Harmony.Core.commandParser.releaseResources(mSelectObject, mFromObject, mChannelNumber, mMemHandles);
        }


        /*******************************************************/
        /// <summary>
        /// Parse the delete command and run it locally or on the remote server
        /// </summary>
        /// <param name="connector">DBConnector object with the connection details</param>
        /// <param name="deleteCommand">Command to execute</param>
        private async Task objectInitializer([In] DBConnector connector, [In] String deleteCommand)
        {
            Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer");   

            // mConnector is null only if no constructor set it; a bare parser is then built from
            // the connector alone.
            if (mConnector == null)
            { 
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer, mConnect is NULL");
                mConnector = connector;
                mCoreParser = new Harmony.Core.commandParser(mConnector);
            }


            // Remote path: parse with false, confirm the result is a deletion, then send it
            // through executeAsync.
            if (mConnector.DBIsLocal != true)
            {
                try
                {
                    // A new client execution object is created on each remote call.
                    mRemoteComms = new Harmony.Client.Execution(mConnector);
                    mCoreParser.parseCommand(deleteCommand, false);

                    int notDeleteCommand = 1;
                    if (mCoreParser.CommandType == Harmony.Enumerations.TypeOfCommand.Deletion)
                        notDeleteCommand = 0;

                    if (notDeleteCommand != 0)
                        throw new DataException("HARMONIC-NOTUPDCMD", "Command provided is not a DELETE operation.");

                    // Any failure here, including the type check, is traced and rethrown as
                    // HARMONY-EXCEPTION with its message.
                    await executeAsync();
                }

                catch (Exception dbex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer, exception is : " + dbex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(dbex);

                    throw new DataException("HARMONY-EXCEPTION", dbex.Message);
                }
            }
            else
            {
                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer, command is : " + deleteCommand, true);
                    // Local path: parse with true, then require a Deletion type and a table name
                    // before authorization.
                    mCoreParser.parseCommand(deleteCommand, true);

                    int notDeleteCommand = 1;
                    if (mCoreParser.CommandType == Harmony.Enumerations.TypeOfCommand.Deletion)
                        notDeleteCommand = 0;

                    if (notDeleteCommand != 0)
                        throw new DataException("HARMONIC-NOTSELCMD", "Command provided is not an DELETE operation.");

                    // The table name is needed both for the authorization request and for opening
                    // the file in buildDeleteCommand.
                    if (String.IsNullOrEmpty(mCoreParser.TableName))
                        throw new DataException("HARMONIC-TBLFILENOTDEF", "Table or file name is not defined or cannot be determined.");

                    var doAuthentication = true;
                    Harmony.Server.Authentication authenticationObject = new Harmony.Server.Authentication();
                    if (authenticationObject.AuthenticationEnabled == doAuthentication)
                    {
                        var parsedGUID = Guid.TryParse(connector.ClientID, out var clientGUID);

                        // The delete request is authorized with the table name, the selected
                        // fields and the current record from the parser.
                        var authenticationResult = authenticationObject.AuthenticateDeleteRequest(clientGUID,
                                                                                                mCoreParser.TableName,
                                                                                                mCoreParser.SelectFields,
                                                                                                mCoreParser.DataObjectRecord.SynergyRecord
                                                                                                );
                        if (!String.IsNullOrEmpty(authenticationResult))
                            throw new DataException("HARMONY-DELETEAUTHFAIL", authenticationResult);
                    }

                    // Execute blocks until the delete is complete, so the count is set when this
                    // returns.
                    Execute();
                }

                catch (InvalidOperationException tmmOPEX)
                {
                    // Any InvalidOperationException in this block is reported as
                    // HARMONY-TMMNOTFOUND, naming the parser's DBMapperMethod in the message.
                    Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer, exception is: " + tmmOPEX.Message, true);
                    Core.Tracing.TraceInstance.WriteException(tmmOPEX);

                    throw new DataException("HARMONY-TMMNOTFOUND", "Table mapping method can not be found: " + mCoreParser.CoreInitializer.DBMapperMethod);
                }

                catch (Exception ex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::objectInitializer, exception is: " + ex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex);

                    throw new DataException("HARMONY-EXCEPTION", ex.Message);
                }
            }
        }

        #region "Execute methods"

        /*******************************************************/
        /// <summary>
        /// Run the delete locally and wait for it to finish
        /// </summary>
        internal void Execute()
        {
            // Local-only entry point; a remote connection is rejected and must go through the
            // static method.
            int isRemote = 1;
            if (mConnector.DBIsLocal)
                isRemote = 0;

            if (isRemote != 0)
                throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for remote data access, use RunDataUpdate() static method");

            // On the local path executeInternal has no pending awaits, so the task is finished
            // when returned and Wait only surfaces its exception.
            var tresult = executeInternal();
            try
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::Execute do taskResult.Wait()");
                tresult.Wait();
            }

            catch (AggregateException ex)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::Execute : " + ex.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex.InnerException);

                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
        }

        /*******************************************************/
        /// <summary>
        /// Actual work horse for non blocked execution
        /// </summary>
        private async Task executeAsync()
        {
            // Remote-only counterpart of Execute; a local connection is rejected.
            if (mConnector.DBIsLocal == true)
            {
                throw new DataException("HARMONY-INVALIDONLOCAL", "Invalid call for local data access, use Execute() method");
            }

            try
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::ExecuteAsync await executeInternal()");
                await executeInternal();
            }

            catch (AggregateException ex)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::ExecuteAsync exception" + ex.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex.InnerException);

                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
        }

        /*******************************************************/
        /// <summary>
        /// Execute internal calls
        /// </summary>
        private async Task executeInternal()
        {
            // Shared by both paths; the count guard stops work once a non-zero count has been set.
            Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::executeInternal");

            // A run that deleted nothing leaves the count at 0, so a second call would run again.
            if (mDeleteCount == 0)
            {
                if (!mConnector.DBIsLocal)
                {
                    // The method name is set before putResultsInObject serializes the parser, so
                    // it travels with the request.
                    mCoreParser.CallMatrix.Method_name = "DELETE";
                    await putResultsInObject();
                }

                else
                {
                    // Local order matters: the where clause is built from the record area (which
                    // may update size and handle), then the file is opened and the select built,
                    // then the delete runs.
                    mCoreParser.buildWhereClause(ref mStructureSize, ref mMemPnt);
                    buildDeleteCommand();
                    await putResultsInObject();
                }
            }
        }

        #endregion "Execute methods"


        /*******************************************************/
        /// <summary>
        /// Open the file and build the select used to delete records
        /// </summary>
        private void buildDeleteCommand()
        {
            // Reset so a hook found on an earlier open does not carry over.
            mHookInOperation = false;

            // logOption is passed by reference to both s_setlog calls that set Synergy logicals;
            // the second uses the call matrix's Select_logging_file_spec, which
            // localPutResultsInObject later reads and deletes.
            int logOption = 0;

            int isLocal = 1;
            if (!mConnector.DBIsLocal)
                isLocal = 0;

            if (isLocal != 0)
            {
                SysRoutines.s_setlog(_NS_SymphonyHarmony.Literals.AlphaLiteral103, _NS_SymphonyHarmony.Literals.AlphaLiteral104, IntegerDesc.WrapDesc(ref logOption));
                SysRoutines.s_setlog(_NS_SymphonyHarmony.Literals.AlphaLiteral105, AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec), IntegerDesc.WrapDesc(ref logOption));
            }

            // The channel is set from a literal before ioopen so the open uses that channel.
            mChannelNumber.Store(_NS_SymphonyHarmony.Literals.IntegerLiteral91);

            try
            {
                // Any earlier From object is disposed before the file is opened again.
                if (mFromObject != null)
                        mFromObject.Dispose();
                    // Opens the parser's table in the mode given by the literal; any failure
                    // becomes HARMONY:FILENOTFND with the original exception as its inner
                    // exception.
                    SysRoutines.ioopen(mChannelNumber, _NS_SymphonyHarmony.Literals.AlphaLiteral106, AlphaDesc.Cnvrt(mCoreParser.TableName));
            }
            catch(Exception ioex)
            {
                throw new DataException("HARMONY:FILENOTFND", string.Format("File not found : {0}",mCoreParser.TableName), ioex);
            }
            
            
            /* i want to know if the hook was actually assigned. */
            Symphony.Harmony.Core.FileHookManagment hm = new Core.FileHookManagment((int)mChannelNumber);
            // Records whether a hook class is assigned on the opened channel.
            mHookInOperation = hm.HookClassAssigned;

            // The From object reads from the channel into a view of mStructureSize bytes at
            // mMemPnt, so each selected record lands in the mapped record area.
            mFromObject = new Synergex.SynergyDE.Select.From(mChannelNumber.ToNumericParam()
                                                                , (AlphaDesc)SysRoutines.hatm1(
                                                                    (AlphaDesc)DeleteCommandMemMapper.memberMapper.CopyDesc().RelRangeNC(1, mStructureSize)
                                                                    ,mMemPnt
                                                                    )
                                                            );
            
            // With no where clause the Select covers the whole file, so every record in it is a
            // delete candidate.
            int hasWhereClause = 1;
            if (mCoreParser.WhereClause == null)
                hasWhereClause = 0;

            if (hasWhereClause != 0)
                mSelectObject = new Synergex.SynergyDE.Select.Select(mFromObject, mCoreParser.WhereClause);
            else
                mSelectObject = new Synergex.SynergyDE.Select.Select(mFromObject);

            // A SelectLockManager is registered on the same channel with the flag true before the
            // select is enumerated.
            mSelectObject.RegisterEvent(new Harmony.Core.SelectLockManager(mChannelNumber, true));   
        }

        /*******************************************************/
        /// <summary>
        /// Sends the command to the remote server and stores the returned delete count,
        /// or deletes the records locally
        /// </summary>
        private async Task putResultsInObject()
        {
            // Remote path: serialize the parser, call the server, then read the count from the
            // reply.
            if (mConnector.DBIsLocal != true)
            {
                // The reply is preset as a failure; the deserialized reply replaces it.
                Server.RemoteResponse objRemoteResponse = new Server.RemoteResponse();
                objRemoteResponse.ExceptionOccured = true;
                objRemoteResponse.ExceptionDetails = new DataException("HARMONY-NOSERVER", "No server response");

                // ForceJSON sends JSON text; otherwise the parser is written as BSON and the reply
                // comes back as a Base64 string holding BSON.
                if (mConnector.ForceJSON == true)
                {
                    var resolver = new Symphony.Harmony.Core.ContractResolver();
                    // The whole parser is serialized, with ContractResolver deciding which members
                    // are included.
                    var jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(mCoreParser, new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = resolver });

                    Debug.WriteLine("(JSON)Making the remote call : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                    // The client GUID goes with each request so the server can match it to the
                    // client.
                    string jsonResult = await mRemoteComms.Call(mConnector.ClientGUID, jsonRequest);

                    Debug.WriteLine("(JSON)Returned from the remote call : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    Debug.WriteLine("(JSON)Starting deserialisation : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                    objRemoteResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.RemoteResponse>(jsonResult, new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = resolver });

                    Debug.WriteLine("(JSON)Finished deserialisation : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                }
                else
                {
                    // -----------------------------
                    // Using Newtonsoft serializer
                    var resolver = new Symphony.Harmony.Core.ContractResolver();

                    Debug.WriteLine("(BSON)Start to serialize the command: " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
                    {
                        using (Newtonsoft.Json.Bson.BsonDataWriter bWriter = new Newtonsoft.Json.Bson.BsonDataWriter(mStream))
                        {
                            var jsonSerializer = new Newtonsoft.Json.JsonSerializer() { ContractResolver = resolver };
                            jsonSerializer.Serialize(bWriter, mCoreParser);

                            Debug.WriteLine("(BSON)End of serialize the command: " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                            Debug.WriteLine("(BSON)Making the remote call : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                            string response = await mRemoteComms.Call(mConnector.ClientGUID, mStream);

                            Debug.WriteLine("(BSON)Returned from the remote call : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                            // The reply text must be valid Base64; FromBase64String throws
                            // FormatException otherwise.
                            byte[] bytes = Convert.FromBase64String(response);

                            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream(bytes))
                            {
                                using (var bReader = new Newtonsoft.Json.Bson.BsonDataReader(memStream))
                                {
                                    var readerSerializer = new Newtonsoft.Json.JsonSerializer() { ContractResolver = resolver };

                                    Debug.WriteLine("(BSON)Starting deserialisation : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                                    objRemoteResponse = readerSerializer.Deserialize<Harmony.Server.RemoteResponse>(bReader);
                                    Debug.WriteLine("(BSON)Finished deserialisation : " + Symphony.Harmony.Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                                }
                            }
                        }

                    }

                }



                // A non-empty GUID from the server replaces the one in both parser and connector,
                // so later calls send it.
                if (!String.IsNullOrEmpty(objRemoteResponse.ClientGUID))
                {
                    mCoreParser.ClientGUID = objRemoteResponse.ClientGUID;
                    mConnector.ClientGUID = objRemoteResponse.ClientGUID;
                }

                int exceptionOccured = 1;
                if (objRemoteResponse.ExceptionOccured != true)
                    exceptionOccured = 0;

                // A server-side exception is rethrown locally with the server's message.
                if (exceptionOccured != 0)
                {
                    throw new DataException("HARMONY-EXCEPTION", objRemoteResponse.ExceptionDetails.Message);
                }

                else
                {
                    int hasCollection = 1;
                    if (objRemoteResponse.CollectionObject == null)
                        hasCollection = 0;

                    // Each item is cast to IntResponse_Data, so an item of another type throws
                    // InvalidCastException; with several items the last one sets the count.
                    if (hasCollection != 0)
                    {
                        var collectionObject = (Conductor.Model.DataObjectBase)(Activator.CreateInstance(mCoreParser.DataObject));

                        foreach (var item in objRemoteResponse.CollectionObject)
                        {
                            collectionObject = item;
                            mDeleteCount = (int)((Symphony.Harmony.Model.IntResponse_Data)collectionObject).IntValue;
                        }
                    }
                }
            }
            /// ---------------------------------------------
            /// we are local !
            else
            {
                // Local path: the delete runs synchronously against the select built in
                // buildDeleteCommand.
                localPutResultsInObject();
            }
        }


        /*******************************************************/
        /// <summary>
        /// Drop the records from the datafile
        /// </summary>
        private void localPutResultsInObject()
        {
            // Hook path: each matched record is loaded into the record area and deleted on its
            // own, counting only successful deletes.
            if (mHookInOperation == true)
            {
                mDeleteCount = 0;

                Synergex.SynergyDE.Select.AlphaEnumerator recordEnumerator = mSelectObject.GetEnumerator();
                try
                {
                    // Copying the current record into the record area lets the catch block below
                    // read that record's key value with f_keyval.
                    while (recordEnumerator.MoveNext())
                    {
                        ((AlphaDesc)SysRoutines.hatm1(
                                                        (AlphaDesc)PutResultsMemMapper.memberMapper.CopyDesc().RelRangeNC(1, mStructureSize)
                                                        ,mMemPnt
                                    )
                        ).Store(recordEnumerator.Current);


                        try
                        {
                            // For example, 5 matched records with 1 that fails to delete end with
                            // a count of 4.
                            Synergex.SynergyDE.Select.Select.GetEnum(recordEnumerator).DeleteCurrent();
                            mDeleteCount += 1;
                        }
                        catch(Exception e)
                        {
                            // The failure is traced with the record's key value and the loop goes
                            // on to the next record instead of rethrowing.
                            Core.Tracing.TraceInstance.Write("HARMONY-DataDelete::localPutResultsInObject::Locked record exception occured when attempting to delete.");
                            Core.Tracing.TraceInstance.Write((_NS_SymphonyHarmony.Literals.AlphaLiteral107 + SysRoutines.f_keyval(mChannelNumber.ToNumericParam()
                                            ,(AlphaDesc)SysRoutines.hatm1(
                                                                (AlphaDesc)PutResultsMemMapper.memberMapper.CopyDesc().RelRangeNC( 1 ,mStructureSize)
                                                                ,mMemPnt
                                                            )
                                            ,_NS_SymphonyHarmony.Literals.IntegerLiteral91
                                            ,Synergex.SynergyDE.VariantDesc.notPassedAlpha
                                            )
                                    ).ToString()
                                );
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed in finally whether the loop ends normally or by
                    // an exception.
                    IDisposable disposableEnumerator = ((object)recordEnumerator) as IDisposable;
                    if (disposableEnumerator != null)
                        disposableEnumerator.Dispose();
                }

            }
            else
            {
                // Without a hook the Select deletes all matches in one call and returns how many
                // it removed.
                mDeleteCount = mSelectObject.Delete();
            }

            // Select, From and channel are released here and the fields cleared, so a later
            // Dispose receives nulls and a zero channel.
            if (mSelectObject != null)
            {
                mSelectObject.Dispose();
                mSelectObject = null;
            }

            if (mFromObject != null)
            {
                mFromObject.Dispose();
                mFromObject = null;
            }

            // The channel descriptor tests true when nonzero; after closing it is reset to 0.
            if (mChannelNumber)
            {
                SysRoutines.ioclose(mChannelNumber.ToInt());
                mChannelNumber.Store(0);
            }

            try
            {

                // If the Synergy log file exists, its lines are copied into the trace between
                // start and end markers.
                if (System.IO.File.Exists(mCoreParser.CallMatrix.Select_logging_file_spec))
                        {
                            Core.Tracing.TraceInstance.Write("******** UPDATE trace start **********");

                            // A 2004-byte stack block holds a 2000-byte line buffer at offset 0
                            // and the trace channel at offset 2000.
                            TraceBlock traceBlock = default(TraceBlock);
                            IntPtr tracePointer = SysUtil2.MakePtr<TraceBlock>(ref traceBlock);
                            AlphaDesc traceBuffer = new AlphaDesc(tracePointer, 0, 2000);
                            IntegerDesc traceChannel = new IntegerDesc(tracePointer, 2000, 4);

                            // The log file is opened for input on the channel descriptor inside
                            // the trace block.
                            SysRoutines.ioopen(traceChannel, AlphaDesc.Cnvrt("i"), 
                                                AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec));                                
                            try
                            {
                                // EOF is listed as an expected error, so reaching end of file
                                // returns a non-NORMAL status and ends the loop instead of
                                // throwing.
                                while (SysRoutines.ioreads(traceChannel.ToInt()
                                                                        ,traceBuffer
                                                                        , new SysRoutines.SynIoQual().SetIoErrorList(new short[] { (short)SysRoutines.SynIo.EOF })) == SysRoutines.SynIo.NORMAL)
                                {
                                    // Trailing blanks are trimmed from each line before it is
                                    // traced.
                                    Core.Tracing.TraceInstance.Write(SysRoutines.f_atrim(traceBuffer).ToString());
                                }
                            }
                            finally
                            {
                                // The log channel is closed in finally even when a read fails.
                                SysRoutines.ioclose(traceChannel.ToInt());
                            }
                            Core.Tracing.TraceInstance.Write("******** UPDATE trace end  ***********");
                        }
            }

            catch (Exception e)
            {

            }


            finally            
            {
                try
                {
                    // The log file is deleted in finally whether copying succeeded or not; errors
                    // in copying or deleting are caught and ignored, so the delete count stands.
                    if (System.IO.File.Exists(mCoreParser.CallMatrix.Select_logging_file_spec))
                        SysRoutines.s_delet(AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec));
                }
                catch (Exception deleteError)
                {
                }

            }

        }


        /// <summary>
        /// Has no fields; only its 8-byte size matters, so assigning default zeroes the whole
        /// channel block.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 8)]
        private struct RecordBlock
        {
        }

        /// <summary>
        /// 2004 bytes: the 2000-byte trace line buffer plus the four-byte trace channel.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 2004)]
        private struct TraceBlock
        {
        }

        /// <summary>
        /// Holds a one-byte relative alpha template; callers copy it, widen it with RelRangeNC(1,
        /// mStructureSize) and map it at mMemPnt through hatm1, so a size of 120 gives a view of
        /// bytes 1 to 120 of the record.
        /// </summary>
        [Synergex.SynergyDE.SynStructAttribute(md = 132, sz = 1, nm = "Symphony.Harmony.DataDelete.buildDeleteCommand.memMapper")]
        private sealed class DeleteCommandMemMapper
        {
            public static AlphaDesc memberMapper;

            static DeleteCommandMemMapper()
            {
                // Created once in the static constructor; callers always copy it before changing
                // its range.
                memberMapper = AlphaDesc.CreateRelative(0, 1);
            }
        }

        /// <summary>
        /// Same one-byte template as DeleteCommandMemMapper, used by localPutResultsInObject to
        /// view the record area.
        /// </summary>
        [Synergex.SynergyDE.SynStructAttribute(md = 132, sz = 1, nm = "Symphony.Harmony.DataDelete.localPutResultsInObject.memMapper")]
        private sealed class PutResultsMemMapper
        {
            public static AlphaDesc memberMapper;

            static PutResultsMemMapper()
            {
                // Created once; the copy taken in each use is what gets widened to mStructureSize.
                memberMapper = AlphaDesc.CreateRelative(0, 1);
            }
        }
    }
}
