using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Serialization;
using Symphony.Conductor;
using Symphony.Conductor.Model;
using Symphony.Conductor.Static;
using Symphony.Harmony;
using Symphony.Harmony.Core;
using Symphony.Harmony.Model;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using Synergex.SynergyDE;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony
{
    /// <summary>
    /// DBConnector : The main public class to host and remote code.
    /// Each Harmony library instance uses a DBConnector to determine DBMS and filesystem connection characteristics
    /// </summary>
    public sealed class DBConnector
    {
        [JsonProperty] internal string DBConnectString;
        [JsonProperty] internal bool DBIsLocal;
        [JsonProperty] internal string DBUserName;
        [JsonProperty] internal string DBPassword;
        [JsonProperty] internal string DBServer;
        [JsonProperty] internal string DBServerKey;
        [JsonProperty] internal string DBDefaultAssembly;
        [JsonProperty] internal string DBMapperAssembly;
        [JsonProperty] internal string DBMapperClass;
        [JsonProperty] internal string DBMapperMethod;
        [JsonProperty] internal string DBDSNName;
        [JsonProperty] internal string DBAuthToken;
        [JsonProperty] internal bool DBCaseSensitiveSearch;
        [JsonProperty] internal Enumerations.RemoteLockOptions DBLockOption;
        [JsonProperty] internal int DBLockTimeout;
        [JsonProperty] internal bool DBLockTracing;
        [JsonProperty] internal string ClientGUID;
        private HostServiceType mServerType;
        private bool mForceJSON;
        private int mWaitTimeInSeconds;
        public HostServiceType ServerType
        {
            get { return mServerType; }
            set { mServerType = value; }
        }
        public bool ForceJSON
        {
            get { return mForceJSON; }
            set { mForceJSON = value; }
        }

        /// <summary>
        /// SetPropertyNotificaitons(doNotifications) 
        /// Determines if all local instances of this class will generate notificaitons when a property is changed
        /// </summary>
        public void SetPropertyNotificaitons(bool doNotifications)
        {
            // This sets one shared flag, so it affects every instance in the process. The sense is
            // inverted: turning notifications on means not running as server.
            Symphony.Conductor.Static.ThreadSafe.RunningAsServer = !doNotifications;
        }

        /// <summary>
        /// Only these fields are reset; mapper, DSN, default assembly, lock tracing, ClientGUID and
        /// server type keep their values. Strings are set to "" rather than null, which the parser
        /// relies on.
        /// </summary>
        public void ResetDefaults(int pos, int len, int flg)
        {
            DBConnectString = "";
            DBIsLocal = true;
            DBUserName = "";
            DBPassword = "";
            DBServer = "";
            DBServerKey = "";
            DBAuthToken = "";
            DBCaseSensitiveSearch = true;
            DBLockOption = Enumerations.RemoteLockOptions.WaitOnLock;
            DBLockTimeout = 0;
            mForceJSON = false;
            mWaitTimeInSeconds = 90;
        }

        /// <summary>
        /// Default empty constructor
        /// </summary>
        public DBConnector()
        {
            // Defaults are applied before anything else is set, so later assignments are not
            // overwritten.
            ResetDefaults(0, 132, 3);
            ServerType = HostServiceType.ConsoleServerWeb;
        }

        /// <summary>
        /// Constructor with just a connect string
        /// The connection string must have all of the properties requried for a harmony connection
        /// </summary>
        /// <param name="connectString">Connection string validated for Harmony</param>
        public DBConnector(string connectString)
        {
            ResetDefaults(0, 132, 3);
            ServerType = HostServiceType.ConsoleServerWeb;
            connectionStringProcessing(connectString);
        }

        /// <summary>
        /// Constructor with server/client/both/relay type 
        /// The connection string must have all of the properties requried for a harmony connection
        /// but will allow a special hostServerType setting. 
        /// If the type is RelayServer, a server key is required
        /// </summary>
        /// <param name="connectString">Connection string validated for Harmony</param>
        /// <param name="hostServerType">Remote execution type option for this class instance</param>
        /// <param name="serverKey">Relay account key</param>
        public DBConnector(string connectString, HostServiceType hostServerType,string serverKey)
        {
            ResetDefaults(0, 132, 3);
            // The check runs before ServerType is assigned. A non-empty key is stored for any host
            // type, not only Relay.
            if ((hostServerType == HostServiceType.RelayServer) && ((string.IsNullOrEmpty(serverKey)) == true))
            {
                throw new DataException("HARMONY-NOSRVKEY","Host type 'Relay' requires a Server Key");
            }
            ServerType = hostServerType;
            if ((string.IsNullOrEmpty(serverKey)) != true)
            {
                DBServerKey = serverKey;
            }
            connectionStringProcessing(connectString);
        }

        /// <summary>
        /// Constructor with server/client/both type 
        /// The connection string must have all of the properties requried for a harmony connection
        /// but will allow a special hostServerType setting. 
        /// The RelayServer type is rejected here, as it requires a server key
        /// </summary>
        /// <param name="connectString">Connection string validated for Harmony</param>
        /// <param name="hostServerType">Remote execution type option for this class instance</param>
        public DBConnector(string connectString, HostServiceType hostServerType)
        {
            ResetDefaults(0, 132, 3);
            // This overload has no key parameter, so it always rejects Relay.
            if (hostServerType == HostServiceType.RelayServer)
            {
                throw new DataException("HARMONY-NOSRVKEY","Host type 'Relay' requires a Service Key");
            }
            ServerType = hostServerType;
            connectionStringProcessing(connectString);
        }

        private void connectionStringProcessing(string connectString)
        {
            DBConnectString = connectString;
            // The markers are searched in an upper-cased copy so they match in any case, but every
            // value is sliced from the original string and keeps its case. A null connect string
            // fails here, after DBConnectString has already been set.
            string tempString = connectString.ToUpper();
            DBIsLocal = true;
            bool hasALocation = false;
            if ((SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral127) != 0) || (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral128) != 0))
            {
                DBIsLocal = true;
                hasALocation = true;
                ClientGUID = Guid.NewGuid().ToString();
            }
            // The remote markers are checked after the local ones, so a string holding both ends
            // up remote. A ClientGUID is still created in that case, and it is created only when a
            // local marker is present.
            if ((SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral129) != 0) || (SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral130) != 0))
            {
                DBIsLocal = false;
                hasALocation = true;
            }
            if (!hasALocation)
            {
                throw new DataException("HARMONY-NODATACON","No data connetion model specified, use SYMLOCAL: or SYMREMOTE:");
            }
            int posOfStandardUsernameType = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral28);
            int posOfUsernamePasswordSepType = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral131);
            int posOfServer = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral23);
            int posOfDSNOrMapper = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral37);
            int posOfDSNArgument = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral30);
            int posOfToken = SysRoutines.f_instr(1, AlphaDesc.Cnvrt(tempString), Literals.AlphaLiteral132);
            // Either both the username marker and the separator must be present, or an auth token
            // must be present.
            if (((posOfStandardUsernameType == 0) || (posOfUsernamePasswordSepType == 0)) && ((posOfToken == 0)))
            {
                throw new DataException("HARMONY-INVCONSTRING","Invalid connection string. username and password are required.");
            }
            if (posOfToken != 0)
            {
                // The token ends before the server marker when that marker follows it, otherwise
                // before a following DSN or mapper marker. A token with neither after it is
                // rejected.
                if ((posOfServer != 0) && ((posOfServer > posOfToken))) { DBAuthToken = SysUtil.AbsRange(connectString, posOfToken, posOfServer - 1); }
                else
                    if ((posOfDSNOrMapper != 0) && ((posOfDSNOrMapper > posOfToken))) { DBAuthToken = SysUtil.AbsRange(connectString, posOfToken, posOfDSNOrMapper - 1); }
                    else
                    {
                        throw new DataException("HARMONY-INVCONSTRING","Invalid connection string. Auth Token not defined.");
                    }
            }
            else
            {
                // The username is set only without a token, and only when the separator lies more
                // than two positions after the username marker.
                if (posOfStandardUsernameType + 1 < posOfUsernamePasswordSepType - 1) { DBUserName = SysUtil.AbsRange(connectString, posOfStandardUsernameType + 1,posOfUsernamePasswordSepType - 1); }
            }
            if (posOfServer != 0)
            {
                // Without a token, the password runs from just after the separator up to just
                // before the server marker.
                if ((posOfToken == 0) && (posOfUsernamePasswordSepType + 1 <= posOfServer - 1)) { DBPassword = SysUtil.AbsRange(connectString, posOfUsernamePasswordSepType + 1,posOfServer - 1); }
                // The server ends before the DSN or mapper marker. Without one, it ends at
                // f_trim's length, so trailing blanks are not included.
                if (posOfDSNOrMapper != 0) { if (posOfServer + 1 < posOfDSNOrMapper - 1) { DBServer = SysUtil.AbsRange(connectString, posOfServer + 1,posOfDSNOrMapper - 1); } }
                else { if (posOfServer + 1 < SysRoutines.f_trim(AlphaDesc.Cnvrt(connectString))) { DBServer = SysUtil.AbsRange(connectString, posOfServer + 1,SysRoutines.f_trim(AlphaDesc.Cnvrt(connectString))); } }
            }
            // This section is read only when the DSN or mapper marker is not at or next to the end
            // of the string.
            if ((posOfDSNOrMapper != 0) && (posOfDSNOrMapper + 1 < connectString.Length))
            {
                // DBPassword.Length relies on ResetDefaults having set the password to "" rather
                // than null. A password already cut off at the server marker is kept; only when
                // there is none does it end before the DSN or mapper marker.
                if ((posOfToken == 0) && ((DBPassword.Length == 0) && (posOfUsernamePasswordSepType + 1 < posOfDSNOrMapper - 1))) { DBPassword = SysUtil.AbsRange(connectString, posOfUsernamePasswordSepType + 1,posOfDSNOrMapper - 1); }
                // The whole tail is taken first. It is split into assembly, class and method only
                // when there is no DSN argument marker.
                DBMapperClass = SysUtil.AbsRange(connectString, posOfDSNOrMapper + 1,connectString.Length);
                if (posOfDSNArgument == 0)
                {
                    int posOfDot = 0;
                    int posOfFirstDot = 0;
                    int posOfLastDot = 0;
                    // Each search starts one past the previous match, and the loop ends when
                    // f_instr returns 0. Positions are 1-based throughout, with 0 meaning the
                    // marker is absent.
                    for (posOfDot = SysRoutines.f_instr(posOfLastDot + 1, AlphaDesc.Cnvrt(DBMapperClass), Literals.AlphaLiteral24); posOfDot != 0; posOfDot = SysRoutines.f_instr(posOfLastDot + 1, AlphaDesc.Cnvrt(DBMapperClass), Literals.AlphaLiteral24))
                    {
                        if ((posOfFirstDot == 0)) { posOfFirstDot = posOfDot; }
                        posOfLastDot = posOfDot;
                    }
                    // With no separator, the assembly and method stay untouched and the class
                    // keeps the whole tail. With one separator, first and last are the same, so
                    // both class and assembly are the text before it.
                    if ((posOfFirstDot != 0) && (posOfLastDot != 0))
                    {
                        DBMapperAssembly = SysUtil.AbsRange(DBMapperClass, 1, posOfFirstDot - 1);
                        DBMapperMethod = SysUtil.AbsRange(DBMapperClass, posOfLastDot + 1,DBMapperClass.Length);
                        // The class must be cut last, because the assembly and method above read
                        // the full value. With separators at positions 4 and 11 of a 15-character
                        // value, the assembly is 1-3, the method is 12-15 and the class is 1-10,
                        // so it keeps the assembly prefix.
                        DBMapperClass = SysUtil.AbsRange(DBMapperClass, 1,posOfLastDot - 1);
                    }
                }
                else
                {
                    // The slice starts at the DSN argument marker itself, not after it.
                    // DBMapperClass keeps the unsplit tail in this case.
                    if ((posOfDSNArgument + 1) < connectString.Length) { DBDSNName = SysUtil.AbsRange(connectString, posOfDSNArgument,connectString.Length); }
                }
            }
            // With no token, server or mapper marker, everything after the separator is the
            // password.
            if ((((posOfToken == 0) && (posOfDSNOrMapper == 0)) && (posOfServer == 0)))
            { DBPassword = SysUtil.AbsRange(connectString, posOfUsernamePasswordSepType + 1,connectString.Length); }
            // The raw string is cleared once its parts are split out, so the serialized
            // DBConnectString field holds no copy of it or of the password inside it.
            DBConnectString = string.Empty;
        }

        /// <summary>
        /// SetDefaultAssembly defines the default assemlby of the data mapper. 
        /// This optinal property is for customers that have their DSNs mapped as follows
        /// customer_dsn.dsn
        /// ..and they want to define the above file and class library in the connection string
        /// ..allowing for callers that don't use the assembly string.
        /// </summary>
        /// <param name="assemblyString">The name of the assembly dlll</param>
        public void SetDefaultAssembly(string assemblyString)
        {
            DBDefaultAssembly = assemblyString;
        }

        /// <summary>
        /// SetCaseSensitivit defines if the table and file names used are case sensitive. 
        /// True is the default and should remain in most cases.
        /// </summary>
        /// <param name="isCaseSensetive">Is case sensative - true, not - false</param>
        public void SetCaseSensitivity(bool isCaseSensetive)
        {
            DBCaseSensitiveSearch = isCaseSensetive;
        }

        /// <summary>
        /// SetLockOption(lockOption) determines if the record and file locks are ignored, waited on or return a '000' 
        /// when a lock is encountered during a read, write or update operation. 
        /// </summary>
        /// <param name="lockOption">NoLocks,WaitOnLock or QuitOnLock</param>
        public void SetLockOption(Enumerations.RemoteLockOptions lockOption)
        {
            DBLockOption = lockOption;
        }

        /// <summary>
        /// SetLockTimeout(lockTimeout) sets the amount seconds for for the lock timeout, zero will set the
        /// process to wait or fail instantly.
        /// </summary>
        /// <param name="lockTimeout">Lock timeout in seconds</param>
        public void SetLockTimeout(int lockTimeout)
        {
            DBLockTimeout = lockTimeout;
        }

        /// <summary>
        /// SetLockTracing(lockTracing) determines if we should trace in the Harmony dispatcher. Normally
        /// this is set to false for performance. If you are encountering issues you may set this to
        /// true to view locking in traces. This is local lock management not the locks on disk.
        /// </summary>
        /// <param name="lockTracing">true = enable locking tracing , false = disable locking tracing</param>
        public void SetLockTracing(bool lockTracing)
        {
            DBLockTracing = lockTracing;
        }

        /// <summary>
        /// Timeout in seconds for execution timeouts, increase if you your process takes longer than the default 90 seconds 
        /// or you start seeing Cancellation errors in the log file
        /// </summary>
        public int WaitTimeInSeconds
        {
            get { return mWaitTimeInSeconds; }
            set { mWaitTimeInSeconds = value; }
        }

        /// <summary>
        /// Unique Logging ID (Guid string) for this connection
        /// </summary>
        public string ClientID
        {
            get { return ClientGUID; }
        }
    }
}

namespace Symphony.Harmony.Server
{
    /// <summary>
    /// Per-call state lives in these fields, so an instance serves one call at a time. Call clears
    /// them before returning.
    /// </summary>
    public class Execution
    {
        private commandParser mCoreParser;
        private RemoteResponse mResponse;
        public Execution()
        {
        }

        /// <summary>
        /// Call a user initalized directly instance of the server execution mechnism (for WCF, SymServer, Synergy Web Console, etc)
        /// </summary>
        /// <param name="jsonString">Incoming JSON command to execute</param>
        /// <param name="methodData">Incoming instance of Matrix_Data as a reply wrapper</param>
        /// <returns>Returns JSON response. Note methodData also gets updated as a transport stream obejct</returns>
        public string Call(string ClientID, string jsonString, ref Model.Matrix_Data methodData, bool doingBSON, List<string> localTraceList)
        {
            string sResponse;
            try
            {
                // Tracing is pointed at this client's list first, so every later trace line of the
                // call lands there.
                Tracing.TraceInstance.ClientID = ClientID;
                Tracing.TraceInstance.TraceList = localTraceList;
                Tracing.TraceInstance.Write("HARMONY-Execution() : Create new instance of RemoteResponse");
                mResponse = new RemoteResponse();
                mResponse.ClientGUID = ClientID;
                if (doingBSON)
                {
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) doing call based on inbound bson string : ");
                    // BSON arrives as base64 text. Malformed input throws here, is caught by the
                    // outer handler and is returned as an error response.
                    byte[] data = Convert.FromBase64String(jsonString);
                    using (MemoryStream ms = new MemoryStream(data))
                    using (BsonDataReader reader = new BsonDataReader(ms))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        mCoreParser = serializer.Deserialize<commandParser>(reader);
                    }
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) deserialse bson string into mCoreParser completed");
                }
                else
                {
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) doing call based on inbound json string : ");
                    mCoreParser = JsonConvert.DeserializeObject<commandParser>(jsonString);
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) deserialse json string into mCoreParser completed");
                }
                // The client ID passed by the caller overrides any value carried in the payload.
                mCoreParser.ClientGUID = ClientID;
                mCoreParser.CoreInitializer.ClientGUID = ClientID;
                // methodData is handed to the command so it can update SynergyRecord, which is
                // copied back to the caller at the end.
                mCoreParser.CallMatrix = methodData;
                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) force local conneciton (when in the server)");
                // Forced to local so the server executes against its own data instead of treating
                // the request as remote again.
                mCoreParser.CoreInitializer.DBIsLocal = true;
                if (mCoreParser.DataObject != null)
                {
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Create instance of our data object, type : " + mCoreParser.DataObject.ToString());
                }
                else
                {
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Create instance of our data object, type : DATA OBJECT IS NULL!");
                    // This is caught by the outer handler, so the caller still receives a
                    // serialized response with the error.
                    throw new DataException("HARMONY-NULLDATAOBJECT", "Host data object can not be null");
                }
                // Only a data object type is created: the type name comes from the client
                DataObjectBase dObj = typeof(DataObjectBase).IsAssignableFrom(mCoreParser.DataObject) ? (DataObjectBase)Activator.CreateInstance(mCoreParser.DataObject) : null;
                // A type not derived from DataObjectBase records an error instead of throwing.
                // ExceptionOccured then skips every command.
                if (dObj == null)
                {
                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) invalid data object encountered, rasining an exception");
                    mResponse.SetExceptionDetails(new DataException("HARMONY-NULLDATAOBJECT", "Host data object can not be null"));
                }
                if (!mResponse.ExceptionOccured)
                {
                    try
                    {
                        Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Determine the command to execute");
                        switch (mCoreParser.CommandType)
                        {
                            case Enumerations.TypeOfCommand.Insertion:
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type INSERT command");
                                mResponse.MethodCallType = "INSERT";
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) perform the DataInsert()");
                                using (var inserter = new DataInsert(mCoreParser.CoreInitializer, mCoreParser, mCoreParser.DoingInsertWithResponse))
                                {
                                    // An insert with response returns the key value as a string;
                                    // otherwise it returns the insert count.
                                    if (mCoreParser.DoingInsertWithResponse == true)
                                    {
                                        mResponse.CollectionObject.Add(new StringResponse_Data(inserter.KeyValue));
                                        Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Adding INSERT data object to response collection (count) : " + inserter.KeyValue);
                                    }
                                    else
                                    {
                                        mResponse.CollectionObject.Add(new IntResponse_Data(inserter.InsertCount));
                                        Tracing.TraceInstance.Write((Literals.AlphaLiteral139 + SysRoutines.f_string(inserter.InsertCount)).ToString());
                                    }
                                }
                                break;
                            case Enumerations.TypeOfCommand.Modification:
                                {
                                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type UPDATE command");
                                    mResponse.MethodCallType = "UPDATE";
                                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) perform the DataUpdate()");
                                    using var updater = new DataUpdate(mCoreParser.CoreInitializer, mCoreParser);
                                    mResponse.CollectionObject.Add(new IntResponse_Data(updater.UpdateCount));
                                    Tracing.TraceInstance.Write((Literals.AlphaLiteral140 + SysRoutines.f_string(updater.UpdateCount)).ToString());
                                    break;
                                }
                            case Enumerations.TypeOfCommand.Selection:
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type SELECT command");
                                mResponse.MethodCallType = "SELECT";
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) perform the DataSelect()");
                                using (var selector = new DataSelect(mCoreParser.CoreInitializer, mCoreParser))
                                {
                                    // Every selected object goes into the response collection as
                                    // it is enumerated.
                                    foreach (DataObjectBase resultObject in selector)
                                    {
                                        mResponse.CollectionObject.Add(resultObject);
                                    }
                                }
                                // The traced figure is the size of the whole response collection.
                                Tracing.TraceInstance.Write((Literals.AlphaLiteral141 + SysRoutines.f_string(mResponse.CollectionObject.Count)).ToString());
                                break;
                            case Enumerations.TypeOfCommand.Deletion:
                                {
                                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type DELETE command");
                                    mResponse.MethodCallType = "DELETE";
                                    Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) perform the DataDelete()");
                                    using var deleter = new DataDelete(mCoreParser.CoreInitializer, mCoreParser);
                                    mResponse.CollectionObject.Add(new IntResponse_Data(deleter.DeleteCount));
                                    Tracing.TraceInstance.Write((Literals.AlphaLiteral142 + SysRoutines.f_string(deleter.DeleteCount)).ToString());
                                    break;
                                }
                            case Enumerations.TypeOfCommand.StoreProcedure:
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type EXEC command");
                                mResponse.MethodCallType = "EXEC";
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) perform the DataExecute()");
                                var executer = new DataExecute(mCoreParser.CoreInitializer, mCoreParser);
                                foreach (DataObjectBase resultObject in executer)
                                {
                                    mResponse.CollectionObject.Add(resultObject);
                                }
                                Tracing.TraceInstance.Write((Literals.AlphaLiteral143 + SysRoutines.f_string(mResponse.CollectionObject.Count)).ToString());
                                break;
                            // An unknown command leaves the response empty, with no MethodCallType
                            // and no error.
                            default:
                                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) found type UNKNOWN command");
                                break;
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // Only the first-level inner exception is traced and reported; the
                        // AggregateException itself is not.
                        Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Exception caught when attempting to run command : " + ex.InnerException.Message);
                        Tracing.TraceInstance.WriteException(ex.InnerException);
                        mResponse.SetExceptionDetails(ex.InnerException);
                    }
                    catch (DataException ex)
                    {
                        Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Exception caught when attempting to run command : " + ex.Message);
                        Tracing.TraceInstance.WriteException(ex);
                        mResponse.SetExceptionDetails(ex);
                    }
                    catch (Exception ex)
                    {
                        Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Exception caught when attempting to run command : " + ex.Message);
                        Tracing.TraceInstance.WriteException(ex);
                        mResponse.SetExceptionDetails(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) Exception caught at top level");
                Tracing.TraceInstance.WriteException(ex);
                mResponse.SetExceptionDetails(ex);
            }
            // The response uses the same format as the request and the same Core.ContractResolver
            // in both forms. It is built after all handlers, so a failure still returns a body.
            if (doingBSON)
            {
                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) building the response object from the BSON");
                // ~~ Convert to byte array
                using (var ms = new MemoryStream())
                using (var writer = new BsonDataWriter(ms))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.ContractResolver = new Core.ContractResolver();
                    serializer.Serialize(writer, mResponse);
                    sResponse = Convert.ToBase64String(ms.ToArray());
                    Tracing.TraceInstance.Write((Literals.AlphaLiteral144 + SysRoutines.f_string(sResponse.Length)).ToString());
                }
            }
            else
            {
                Tracing.TraceInstance.Write("HARMONY-Execution: Call(jsonString) building the response object");
                var jSettings = new JsonSerializerSettings();
                jSettings.ContractResolver = new Core.ContractResolver();
                sResponse = JsonConvert.SerializeObject(mResponse, jSettings);
                Tracing.TraceInstance.Write((Literals.AlphaLiteral144 + SysRoutines.f_string(sResponse.Length)).ToString());
            }
            // SynergyRecord is copied back only when a parser was deserialized; otherwise
            // methodData is left as passed in.
            if (mCoreParser != null)
                methodData.SynergyRecord = mCoreParser.CallMatrix.SynergyRecord;
            // References are dropped so the instance does not hold the last request and response
            // between calls.
            mResponse = null;
            mCoreParser = null;
            return sResponse;
        }
    }
}
