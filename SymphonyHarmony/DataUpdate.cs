/*
 * Runs an UPDATE command against a Synergy data file, either in this process or by sending the
 * parsed command to a remote server, and records how many records it changed. The constructors
 * parse the command, bind the data object's record memory and any where-variables, and
 * authenticate; for a local connector they run the update at once. The local path goes
 * objectInitializer, Execute, executeInternal, buildUpdateCommand (open channel, build Select),
 * then localPutResultsInObject (rewrite each match and close). The remote path serializes the
 * parser as JSON or BSON, awaits the server and takes the count from the response. The channel
 * number lives in an 8-byte unmanaged block that the finalizer frees.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Synergex.SynergyDE;
using Synergex.SynergyDE.Select;
using System.Runtime.InteropServices;
using Symphony.Harmony;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony
{
    /// <summary>
    /// Class of static methods and members to implement the Synergy database API 
    /// :UPDATE method
    /// 
    /// This is the DataUpdate class (:UPDATE)
    /// </summary>
    public partial class DataUpdate : IDisposable
    {
        /// <summary>
        /// Connection settings; DBIsLocal picks the local or remote path throughout, and ClientGUID
        /// is refreshed from remote responses.
        /// </summary>
        DBConnector mConnector;
        /// <summary>
        /// Created only on the remote path, in objectInitializer, and used by putResultsInObject to
        /// send the command.
        /// </summary>
        Symphony.Harmony.Client.Execution mRemoteComms;
        /// <summary>
        /// Record memory pointer returned by the parser's dataObjectInitializer; buildWhereClause
        /// and the From mapping in buildUpdateCommand read records through it.
        /// </summary>
        int mMemPnt;
        /// <summary>
        /// Byte length of the data object's record, set together with mMemPnt and used to size the
        /// mapped alpha range.
        /// </summary>
        int mStructureSize;
        /// <summary>
        /// Holds the parsed command, table name, where clause, SET values and call matrix; on the
        /// remote path it is the object that gets serialized.
        /// </summary>
        Symphony.Harmony.Core.commandParser mCoreParser;
        /// <summary>
        /// Select over the open channel, built in buildUpdateCommand and enumerated, then disposed
        /// and nulled, in localPutResultsInObject.
        /// </summary>
        Synergex.SynergyDE.Select.Select mSelectObject;
        /// <summary>
        /// From bound to the channel and the mapped record memory; any previous instance is
        /// disposed before a new file open.
        /// </summary>
        From mFromObject;
        /// <summary>
        /// Number of records updated; executeInternal skips execution once this is non-zero.
        /// </summary>
        int mUpdateCount;
        /// <summary>
        /// Memory handles the parser allocates for the record; they are handed back through
        /// releaseResources in Dispose.
        /// </summary>
        MemHandles mMemHandles = new MemHandles();

        //Unmanaged storage holding the channel record
        public IntPtr RecordPointer;
        /// <summary>
        /// Typed view over RecordPointer whose only field is the channel number used for ioopen,
        /// iowrite and ioclose.
        /// </summary>
        public RecordHandle RecordAccess;

        /// <summary>
        /// Static entry point: the constructor does the whole local update, while for a remote
        /// connector the work is awaited here through objectInitializer. The instance is disposed
        /// on leaving the using scope, and every failure is traced and rethrown as
        /// HARMONY-EXCEPTION carrying the inner message.
        /// </summary>
        [SuppressMessage("Microsoft.Performance","CA1811:AvoidUncalledPrivateCode", 
            Justification="RunDataUpdate - Static entry point for :UPDATE action from .NET")]
        public async static Task<int> RunDataUpdate
        (
            [In]DBConnector             connector,
            [In]String                  updateCommand,
            [In]Symphony.Conductor.Model.DataObjectBase  dataObject,
            [In]params Object[]         whereVars
        )
        {
            try 
            {
                using DataUpdate dupdate = new DataUpdate(connector, updateCommand, dataObject, whereVars);
                if (dupdate.isRunningRemote)
                {
                    // The remote constructor only prepares the parser, so the remote round trip
                    // happens here, where it can be awaited instead of blocked on.
                    await dupdate.objectInitializer(connector,updateCommand);
                }
                return dupdate.mUpdateCount;
            }
            catch (AggregateException ex)
            {
                // Blocking waits wrap failures in AggregateException, so the inner exception's
                // message is the one traced and passed on.
                Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::RunDataUpdate, exception is : " +
                    ex.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex.InnerException);
                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
            catch(Exception exception)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::RunDataUpdate, exception is : " +
                    exception.Message, true);
                Core.Tracing.TraceInstance.WriteException(exception);
                throw new DataException("HARMONY-EXCEPTION", exception.Message);
            }
        }

        /// <summary>
        /// True when the connector is not local; RunDataUpdate uses it to decide whether an awaited
        /// second phase is needed.
        /// </summary>
        internal bool isRunningRemote
        {
            get { return !mConnector.DBIsLocal; }
        }

        /// <summary>
        /// Construtor to handle call with no arguments
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="parser"></param>
        internal DataUpdate(
            [In]DBConnector             connector, 
            [In]Symphony.Harmony.Core.commandParser              parser)
        {
            // RecordPointer starts as IntPtr.Zero on a new instance, so the 8-byte channel storage
            // is allocated on each construction.
            if (RecordPointer == IntPtr.Zero)
            {
                InitializeRecordStorage();
                RecordAccess = new RecordHandle(RecordPointer);
            }

            mConnector   = connector;
            mCoreParser = parser;

            // This constructor is local-only; the check comes after storage allocation, so a
            // remote connector still gets storage that the finalizer later frees.
            if(!mConnector.DBIsLocal)
            {
                throw new DataException("HARMONY-INVALIDONREMOTE","Invalid call for Remote data access.");
            }
            Symphony.Harmony.Server.Authentication authentication = new Server.Authentication();

            if(authentication.AuthenticationEnabled)
            {
                Guid guid;
                // If ClientID is not a valid GUID, TryParse leaves Guid.Empty and that value is
                // passed on to authentication.
                Guid.TryParse(connector.ClientID,out guid);
                // User name, password and token are passed by ref, so authentication can rewrite
                // them on the connector; a non-empty returned string means failure.
                string error = authentication.AuthenticateConnection(ref connector.DBUserName,ref connector.DBPassword,
                    ref connector.DBAuthToken,guid);
                if (!string.IsNullOrEmpty(error))
                {
                    throw new DataException("HARMONY-AUTHFAIL", error);
                }
            }

            try
            {
                // Creates a fresh instance of the parser's data object type so its record memory
                // can be bound before the command is parsed and run.
                Symphony.Conductor.Model.DataObjectBase dataObjectRecord = (Symphony.Conductor.Model.DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject);
                dataObjectInitializer(connector, dataObjectRecord);

                // Runs the full local update synchronously; failures arrive wrapped in
                // AggregateException from Wait.
                objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
            }
            catch (AggregateException ex)
            {
                // Only the AggregateException path releases resources before rethrowing; the other
                // catches rethrow without calling Dispose.
                Dispose();
                throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
            }
            catch(DataException dataException)
            {
                // A DataException is rewrapped as HARMONY-EXCEPTION with its message, so its own
                // error code does not reach the caller.
                throw new DataException("HARMONY-EXCEPTION", dataException.Message);
            }

            catch(Exception exception)
            {
            throw new DataException("HARMONY-EXCEPTION",exception.Message);
            }
        }

        /// <summary>
        /// To handle a call to the static Update that sets parameters
        /// </summary>
        /// <param name="updateCommand"></param>
        /// <param name="dataObject"></param>
        internal DataUpdate(
            [In]DBConnector             connector,
            [In]String                  updateCommand, 
            [In]Symphony.Conductor.Model.DataObjectBase  dataObject, 
            [In]params Object[]         whereVars
        )
        {
            // Same per-instance storage setup as the other constructor; it must precede any use of
            // RecordAccess.
            if (RecordPointer == IntPtr.Zero)
            {
                InitializeRecordStorage();
                RecordAccess = new RecordHandle(RecordPointer);
            }

            // The data object supplies both the record layout and the SET values, so a null one is
            // rejected before any parsing.
            if(dataObject == null)
            {
                throw new DataException("HARMONY-NULLDATAOBJECT","Null Data Object argument suppied");
            }
            mConnector      = connector;

            // A new parser is built from the caller's data object rather than one supplied by the
            // caller.
            mCoreParser    = new Symphony.Harmony.Core.commandParser(mConnector,dataObject);

            mCoreParser.CommandToExecute = updateCommand;

            // The command type is preset to Modification; parseCommand later checks it again after
            // parsing.
            mCoreParser.CommandType      = Enumerations.TypeOfCommand.Modification;

            // Binds the record memory and sets mMemPnt and mStructureSize, which later steps need,
            // so it runs before the command executes.
            dataObjectInitializer(connector,dataObject);

            // Where-variables are optional; each one is added as a bind variable in the given
            // order, as its ToString text.
            if(whereVars != null && whereVars.Length > 0)
            {
                mCoreParser.InitBindVarialbes();
                for(int assignCount = 0; assignCount <= whereVars.Length-1; assignCount++)
                {
                    // Each element must be non-null, since ToString is called on it directly.
                    mCoreParser.AddBindVariable(whereVars[assignCount].ToString());
                }
            }

            // Only local connectors run here; for a remote connector the caller must run
            // objectInitializer afterwards, as RunDataUpdate does.
            if(mConnector.DBIsLocal == true)
            {
                Symphony.Harmony.Server.Authentication authentication = new Server.Authentication();

                if(authentication.AuthenticationEnabled)
                {
                    Guid guid;
                    Guid.TryParse(connector.ClientID,out guid);
                    string error = authentication.AuthenticateConnection(ref connector.DBUserName,ref connector.DBPassword,
                        ref connector.DBAuthToken, guid);
                    if(!string.IsNullOrEmpty(error))
                    {
                        // Resources from dataObjectInitializer are released before an
                        // authentication failure is raised.
                        Dispose();
                        throw new DataException("HARMONY-AUTHFAIL", error);
                    }
                }

                try
                { 
                // Dispatch the modification command
                    objectInitializer(connector,mCoreParser.CommandToExecute).Wait();
                }
                catch (AggregateException ex)
                {
                // The wait surfaces failures as AggregateException, so Dispose runs and the inner
                // message is traced and rethrown.
                Dispose();
                Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate: Exceution is : "+ex.InnerException.Message, true);
                Core.Tracing.TraceInstance.WriteException(ex.InnerException);
                    throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
                }
                
            }
        }

        /// <summary>
        /// Method to parse the expression, check if its remote and dispatch accordingly
        /// to either the remote or local objects
        /// </summary>
        /// <param name="updateCommand"></param>
        private async Task objectInitializer(
            DBConnector     connector,
            String          updateCommand)
        {
            // Receives the message from the update-request authorization check on the local path.
            string error;
            Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer");

            // Creates a connector-only parser when no connector has been set; both constructors
            // set mConnector before calling this.
            if(mConnector == null)
            {
                Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer, mConnect is NULL");
                mConnector   = connector;
                mCoreParser = new Symphony.Harmony.Core.commandParser(mConnector);
            }

            // The remote path parses without the local flag and hands the rest to executeAsync;
            // the local path parses, checks the table and runs Execute synchronously.
            if(!mConnector.DBIsLocal)
            {
                try
                {
                    mRemoteComms    = new Symphony.Harmony.Client.Execution(mConnector);

                    // The second argument is false here and true on the local path; it changes how
                    // parseCommand treats the command.
                    mCoreParser.parseCommand(updateCommand, false);
                    if(mCoreParser.CommandType != Enumerations.TypeOfCommand.Modification)
                    {
                        throw new DataException("HARMONIC-NOTUPDCMD","Command provided is not a UPDATE operation.");
                    }

                    await executeAsync();
                }
                catch (Exception ex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer, exception is : " +
                        ex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex);
                    // Every failure on this path, including the not-an-update check, is rethrown
                    // as HARMONY-EXCEPTION with the original message.
                    throw new DataException("HARMONY-EXCEPTION", ex.Message);
                }
            }
            else
            {
                //Start assuming its a local session

                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer, command is : "+updateCommand, true);

                    mCoreParser.parseCommand(updateCommand,true);
                    if(mCoreParser.CommandType != Enumerations.TypeOfCommand.Modification)
                    {
                        throw new DataException("HARMONIC-NOTSELCMD","Command provided is not an UPDATE operation.");
                    }

                

                    // A table name is required because buildUpdateCommand opens it as a file.
                    if(String.IsNullOrEmpty(mCoreParser.TableName))
                    {
                        throw new DataException("HARMONIC-TBLFILENOTDEF","Table or file name is not defined or cannot be determined.");
                    }

                    Server.Authentication authentication = new Server.Authentication();

                    if(authentication.AuthenticationEnabled)
                    {
                        //Get the guid from the request and pass in
                        Guid guid;
                        Guid.TryParse(connector.ClientID,out guid);

                    // Authorizes this update for the client GUID against the table, the selected
                    // fields and the data object's record; a non-empty result stops the update.
                    error = authentication.AuthenticateUpdateRequest(guid,
                        mCoreParser.TableName, 
                        mCoreParser.SelectFields,
                        mCoreParser.DataObjectRecord.SynergyRecord);

                        if(!String.IsNullOrEmpty(error))
                        {
                            throw new DataException("HARMONY-UPDATEAUTHFAIL", error);
                        }
                    }

                    // Execute waits until the update finishes, so on the local path this method
                    // completes synchronously.
                    Execute();

                }
                catch(System.InvalidOperationException e)
                {
                    // An InvalidOperationException is reported as a missing table mapping method,
                    // naming the configured mapper.
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer, exception is: " +
                        e.Message, true);
                    Core.Tracing.TraceInstance.WriteException(e);
                    throw new DataException("HARMONY-TMMNOTFOUND","Table mapping method can not be found: "+mCoreParser.CoreInitializer.DBMapperMethod);
                }
                catch (Exception ex)
                {
                    // The DataExceptions thrown above in this try land here too and reach the
                    // caller as HARMONY-EXCEPTION with the same message.
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::objectInitializer, exception is: " +
                        ex.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex);
                    throw new DataException("HARMONY-EXCEPTION", ex.Message);
                }
            }
        }

        /// <summary>
        /// Asynch execution of the update operation, to enable principally remote calling async'ly
        /// this wrapper function handles the execution selection (.Execute spawning the executeInternal)
        /// </summary>
        /// <returns></returns>
        async Task executeAsync()
        {
            // Remote-only counterpart of Execute; a local connector is rejected with a pointer to
            // Execute.
            if(mConnector.DBIsLocal)
            {
                throw new DataException("HARMONY-INVALIDONLOCAL","Invalid call for local data access, use Execute() method");
            }
            else
            {
                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::ExecuteAsync await executeInternal()");
                    // Awaiting rethrows the task's own exception rather than an
                    // AggregateException, so failures mostly pass the catch below unchanged.
                    await executeInternal();
                }
                catch (AggregateException ex)
                {
            Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::ExecuteAsync exception"+ex.InnerException.Message, true);
            Core.Tracing.TraceInstance.WriteException(ex.InnerException);
                    throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
                }
            }
        }


        /// <summary>
        /// Execute the update statement, not async as deemed
        /// unnecessary
        /// </summary>
        internal void Execute()
        {
            // Local-only synchronous runner; remote callers are sent to RunDataUpdate.
            if(mConnector.DBIsLocal)
            {

                Task taskResult = executeInternal();
                try
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::Execute do taskResult.Wait()");
                    // The local chain has no real awaits, so the task is normally complete already
                    // and Wait mainly surfaces its exceptions.
                    taskResult.Wait();
                }
                catch (AggregateException ex)
                {
                    Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::Execute : "+ex.InnerException.Message, true);
                    Core.Tracing.TraceInstance.WriteException(ex.InnerException);
                    throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
                }
            }
            else
            {
                throw new DataException("HARMONY-INVALIDONREMOTE","Invalid call for remote data access, use RunDataUpdate() static method");
            }
        }



        /// <summary>
        /// Shared by both paths; the mUpdateCount guard skips a repeat run once a non-zero count is
        /// recorded, while a zero count lets it run again.
        /// </summary>
        async Task executeInternal()
        {
            Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::executeInternal");
            if (mUpdateCount == 0)
            {
                if(!mConnector.DBIsLocal)
                {
                    // Names the action in the call matrix, which travels with the serialized
                    // parser so the server knows to run an update.
                    mCoreParser.CallMatrix.Method_name = "UPDATE";
                    await putResultsInObject();
                }
                else
                {
                    //Local
                    mCoreParser.buildWhereClause(mStructureSize,mMemPnt);

                    //Build the update command
                    buildUpdateCommand();
                    // Locally this only enumerates the Select just built and writes each match
                    // back.
                    await putResultsInObject();
                }
            }

        }        
        
        /// <summary>
        /// Opens the table file on the channel and builds a Select whose records are read straight
        /// into the data object's memory.
        /// </summary>
        void buildUpdateCommand()
        {
            if(mConnector.DBIsLocal)
            {
                // Receives the status of each s_setlog call; it is not checked afterwards.
                int logStatus = 0;
                Synergex.SynergyDE.SysRoutines.s_setlog(Literals.AlphaLiteral103, Literals.AlphaLiteral124, IntegerDesc.WrapDesc(ref logStatus));
                // Points the select logging name at the call matrix's log file spec;
                // traceSelectLog reads and deletes that file after the update.
                Synergex.SynergyDE.SysRoutines.s_setlog(Literals.AlphaLiteral105, AlphaDesc.Cnvrt(mCoreParser.CallMatrix.Select_logging_file_spec), IntegerDesc.WrapDesc(ref logStatus));
            }

            // The channel number is stored in the unmanaged record before ioopen uses it.
            RecordAccess.Record.mChannelNumber.Store(Literals.IntegerLiteral91);

            try
            {
                // Disposes any From left from an earlier build before the file is opened again.
                if(mFromObject != null)
                    mFromObject.Dispose();

                Core.Tracing.TraceInstance.Write("HARMONY-DataUpdate::buildUpdateCommand: Attempt open file");
                // Any open failure, such as a missing file, becomes HARMONY:FILENOTFND with the
                // table name, keeping the original exception as inner.
                Synergex.SynergyDE.SysRoutines.ioopen(RecordAccess.Record.mChannelNumber, Literals.AlphaLiteral106, AlphaDesc.Cnvrt(mCoreParser.TableName));
                // Traces file information from f_isinfoa for the newly opened channel.
                Core.Tracing.TraceInstance.Write((Literals.AlphaLiteral125 + SysRoutines.f_isinfoa(RecordAccess.Record.mChannelNumber.ToNumericParam(), Literals.AlphaLiteral122, Synergex.SynergyDE.VariantDesc.notPassedDecimal, Synergex.SynergyDE.VariantDesc.notPassedDecimal)).ToString());


            }
            catch(System.Exception ex)
            {
                throw new DataException("HARMONY:FILENOTFND",String.Format("File not found : {0}",mCoreParser.TableName),ex);
            }

            
            
            // Sets up file hook management for the open channel.
            Core.FileHookManagment objFileHookManagment = new Core.FileHookManagment((int)RecordAccess.Record.mChannelNumber);

            // Copies the one-byte relative template and widens it to bytes 1 through
            // mStructureSize, e.g. a 120-byte record gives a 120-byte range.
            AlphaDesc memMapper = (AlphaDesc)BuildUpdateMapper.RelativeAlpha.CopyDesc().RelRangeNC(1, mStructureSize);

            // hatm1 places that range at mMemPnt, so each record the From reads lands in the data
            // object's record memory.
            mFromObject  = new From(RecordAccess.Record.mChannelNumber.ToNumericParam(),
                (AlphaDesc)SysRoutines.hatm1(memMapper, mMemPnt));

            // With no where clause the Select covers every record in the file, so the update
            // applies to all of them.
            if(mCoreParser.WhereClause != null)
            {
                mSelectObject = new Select(mFromObject, mCoreParser.WhereClause);
            }
            else
            {
                mSelectObject = new Select(mFromObject);
            }

            // Registers the lock manager for this channel on the Select before enumeration begins.
            mSelectObject.RegisterEvent(new Core.SelectLockManager(RecordAccess.Record.mChannelNumber,false));
        }
  
        /// <summary>
        /// Local: applies the update in place. Remote: sends the parser, reads the response,
        /// updates the client GUID, raises server exceptions and takes the count.
        /// </summary>
        async Task putResultsInObject()
        {
            // The local case is synchronous; only the remote branch actually awaits.
            if(mConnector.DBIsLocal)
            {
                localPutResultsInObject();
            }
            else
            {
                Symphony.Harmony.Server.RemoteResponse response = new Server.RemoteResponse();
                // Starts as a failed response, so if nothing replaces it the caller gets the
                // no-server error instead of a silent zero.
                response.ExceptionOccured = true;
                response.ExceptionDetails = new DataException("HARMONY-NOSERVER", "No server response"); ;
                // ForceJSON sends the parser as a JSON string; otherwise it goes as BSON in a
                // memory stream.
                if(mConnector.ForceJSON)
                {
                    // Lets try a json call
                    Newtonsoft.Json.Serialization.IContractResolver jsonResolver = new Core.ContractResolver();

               
                    // The contract resolver decides which parser members are serialized and is
                    // reused to read the response.
                    string commandData = Newtonsoft.Json.JsonConvert.SerializeObject(mCoreParser,
                        new Newtonsoft.Json.JsonSerializerSettings
                        {
                            ContractResolver = jsonResolver
                        });

                    System.Diagnostics.Debug.WriteLine("(JSON)Making the remote call : "+Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                    // The current ClientGUID identifies this client to the server.
                    string jsonResponse = await mRemoteComms.Call(mConnector.ClientGUID, commandData);
                    System.Diagnostics.Debug.WriteLine("(JSON)Returned from the remote call : "+Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                    System.Diagnostics.Debug.WriteLine("(JSON)Starting deserialisation : "+Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                    // The JSON reply is deserialized into a RemoteResponse with the same resolver.
                    response = Newtonsoft.Json.JsonConvert.DeserializeObject<Server.RemoteResponse>(jsonResponse,
                        new Newtonsoft.Json.JsonSerializerSettings
                        {
                            ContractResolver = jsonResolver
                        });
                    System.Diagnostics.Debug.WriteLine("(JSON)Finished deserialisation : "+Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                }
                else
                {
                    //Default call
                    Newtonsoft.Json.Serialization.IContractResolver BsonResolver = new Core.ContractResolver();

                    System.Diagnostics.Debug.WriteLine("(BSON)Start to serialize the command: " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                    // Both streams stay open across the call, because the BSON body is sent
                    // straight from mem.
                    using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
                    using (Newtonsoft.Json.Bson.BsonDataWriter writer = new Newtonsoft.Json.Bson.BsonDataWriter(mem))
                    {
                        Newtonsoft.Json.JsonSerializer serializer = new Newtonsoft.Json.JsonSerializer();
                        serializer.ContractResolver = BsonResolver;
                        serializer.Serialize(writer, mCoreParser);
                        System.Diagnostics.Debug.WriteLine("(BSON)End of serialize the command: " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                        System.Diagnostics.Debug.WriteLine("(BSON)Making the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                        // The call is given the memory stream holding the BSON-serialized parser.
                        string jsonResponse = await mRemoteComms.Call(mConnector.ClientGUID, mem);
                        System.Diagnostics.Debug.WriteLine("(BSON)Returned from the remote call : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                        // Now deserialize the response received

                        byte[] bson = Convert.FromBase64String(jsonResponse);
                        // The reply string is Base64-encoded BSON, so it is decoded to bytes
                        // before the BSON reader reads it.
                        using (System.IO.MemoryStream dmem = new System.IO.MemoryStream(bson))
                        using(Newtonsoft.Json.Bson.BsonDataReader reader = new Newtonsoft.Json.Bson.BsonDataReader(dmem))
                        {
                        Newtonsoft.Json.JsonSerializer resSerializer = new Newtonsoft.Json.JsonSerializer();
                        resSerializer.ContractResolver = BsonResolver;

                        System.Diagnostics.Debug.WriteLine("(BSON)Starting deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));

                        // Reads the response with the same contract resolver used for the request.
                        response = resSerializer.Deserialize<Server.RemoteResponse>(reader);

                        System.Diagnostics.Debug.WriteLine("(BSON)Finished deserialisation : " + Core.Tracing.TraceInstance.FormatDateTime(mConnector));
                         }
                    }
                }


                //Complete the unmarshall from .serverResponse to internal objects
                if(!String.IsNullOrEmpty(response.ClientGUID))
                {

                    //Update the connector if we received a new GUID, this is our unique ID
                    mCoreParser.ClientGUID = response.ClientGUID;
                    // The parser and the connector both take the server's GUID, so later calls on
                    // this connector use it.
                    mConnector.ClientGUID  = response.ClientGUID;
                }
                // An exception reported by the server is rethrown here as HARMONY-EXCEPTION with
                // its message.
                if(response.ExceptionOccured)
                {
                    //Exception has occurred, bomb here
                    throw new DataException("HARMONY-EXCEPTION",response.ExceptionDetails.Message);
                }

                // The update count comes from the response collection; with several items, the
                // last item's IntValue wins.
                if(response.CollectionObject != null)
                {
                    Symphony.Conductor.Model.DataObjectBase objectResponse = (Symphony.Conductor.Model.DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject);

                    foreach( Symphony.Harmony.Model.IntResponse_Data localObject in response.CollectionObject)
                    {
                        objectResponse  = localObject;

                        // This becomes the result returned by RunDataUpdate and UpdateCount.
                        mUpdateCount   = (int)localObject.IntValue;
                    }
                }
            }
        }

        /// <summary>
        /// Records updated by the last run; it stays zero until execution finishes.
        /// </summary>
        public int UpdateCount
        {
            get { return mUpdateCount; }
        }

        /// <summary>
        /// Set the data object type and load its record into the record area
        /// </summary>
        void dataObjectInitializer(DBConnector connector, Symphony.Conductor.Model.DataObjectBase dataObject)
        {
            // Binds the data object's record into parser-managed memory, using mMemHandles, and
            // returns both the pointer and the record size.
            mMemPnt = mCoreParser.dataObjectInitializer(dataObject, mMemHandles, out mStructureSize);
        }

        /// <summary>
        /// Apply the SET values to each selected record and write it back
        /// </summary>
        void localPutResultsInObject()
        {
            // The count restarts on each pass, so it reflects only this run.
            mUpdateCount = 0;
            // Each iteration yields the current matching record, already read into the mapped
            // record memory.
            foreach (AlphaDesc record in mSelectObject)
            {
                // Overwrites the SET fields in the record before it is written back.
                mCoreParser.applyValueItems(record);
                // Writes the changed record back on the channel as the current record in the
                // Select.
                SysRoutines.iowrite(RecordAccess.Record.mChannelNumber, record);
                mUpdateCount++;
            }

            // Select, From and channel are released here in that order, and the fields are nulled
            // so Dispose does not handle them again.
            mSelectObject.Dispose();
            mSelectObject = null;
            mFromObject.Dispose();
            mFromObject = null;
            SysRoutines.ioclose(RecordAccess.Record.mChannelNumber);
            // The stored channel number is reset to zero after closing, and Dispose passes that
            // value to releaseResources.
            RecordAccess.Record.mChannelNumber.Store(0);

            // Only after the channel is closed is the select log copied into the trace.
            traceSelectLog("UPDATE");
        }

        //
        // ECHO THE SELECT TRACE FILE TO THE TRACE LOG AND DELETE IT; THE TRACE NEVER FAILS THE COMMAND
        //
        private void traceSelectLog(string operation)
        {
            // Same file spec that buildUpdateCommand gave to s_setlog for select logging.
            string logFile = mCoreParser.CallMatrix.Select_logging_file_spec;
            try
            {
                // A missing log file means nothing is traced; any exception while reading or
                // deleting it is swallowed, so tracing cannot fail the update.
                if (System.IO.File.Exists(logFile))
                {
                    Core.Tracing.TraceInstance.Write("******** " + operation + " trace start **********");
                    foreach (string line in System.IO.File.ReadAllLines(logFile))
                        Core.Tracing.TraceInstance.Write(line.TrimEnd());
                    Core.Tracing.TraceInstance.Write("******** " + operation + " trace end  ***********");
                    // The log is deleted after echoing, so the next command starts with a fresh
                    // file.
                    System.IO.File.Delete(logFile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Releases the Select, the From, the channel and the parser memory handles; RecordPointer
        /// is freed only by the finalizer.
        /// </summary>
        public void Dispose()
        {
            Core.commandParser.releaseResources(mSelectObject, mFromObject, RecordAccess.Record.mChannelNumber, mMemHandles);
        }

        /// <summary>
        /// Allocates the 8-byte block that holds the channel number and zeroes it, so the channel
        /// reads as 0 until one is stored.
        /// </summary>
        private void InitializeRecordStorage()
        {
            RecordPointer = SysRoutines.malloc2(8);
            Marshal.WriteInt64(RecordPointer, 0L);
        }

        ~DataUpdate()
        {
            // Frees the same 8 bytes allocated in InitializeRecordStorage.
            SysRoutines.free2(RecordPointer, 8);
        }

        /// <summary>
        /// Channel record held in unmanaged storage
        /// </summary>
        public sealed class UpdateRecord
        {
            /// <summary>
            /// A 4-byte integer descriptor over the first bytes of the unmanaged block; ioopen,
            /// iowrite and ioclose use it as the channel.
            /// </summary>
            public IntegerDesc mChannelNumber;
            private IntPtr mStorage;

            /// <summary>
            /// The caller's storage must hold at least 4 bytes; InitializeRecordStorage supplies 8.
            /// </summary>
            public UpdateRecord(IntPtr storage)
            {
                mChannelNumber = new IntegerDesc(storage, 0, 4);
                mStorage = storage;
            }
        }

        /// <summary>
        /// Thin holder so the record can be reached as RecordAccess.Record.
        /// </summary>
        public sealed class RecordHandle
        {
            public UpdateRecord Record;

            public RecordHandle(IntPtr storage)
            {
                Record = new UpdateRecord(storage);
            }
        }

        /// <summary>
        /// Holds a shared relative alpha template that buildUpdateCommand copies and resizes, so
        /// the template itself is left unchanged.
        /// </summary>
        private sealed class BuildUpdateMapper
        {
            public static AlphaDesc RelativeAlpha;

            static BuildUpdateMapper()
            {
                // Created once per process when the class is first used, at offset 0 with length
                // 1.
                RelativeAlpha = AlphaDesc.CreateRelative(0, 1);
            }
        }

    }
}
