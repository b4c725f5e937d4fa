/*
 * Runs a stored-procedure command and collects what it returns as a list of data objects. It
 * either sends the parsed command to a server or, when the connector is local, finds and invokes a
 * .NET method through reflection. A local instance does all its work in the constructor: it
 * records argument types and values on the command parser, authenticates, parses the command,
 * checks execution rights and runs it synchronously. A remote instance only prepares the parser in
 * the constructor; RunDataExecute then awaits objectInitializer, which parses the command and
 * calls ExecuteAsync. Both paths meet in executeInternal, which fills the list, and each failure
 * is traced and surfaces as a DataException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Symphony.Conductor.Model;
using Symphony.Harmony.Client;
using Symphony.Harmony.Core;
using Symphony.Harmony.Enumerations;
using Symphony.Harmony.Security;
using Symphony.Harmony.Server;
using _NS_SymphonyHarmony;

namespace Symphony.Harmony
{
	/// <summary>
	/// Executes a Stored Procedure returning a data object.
	/// </summary>
	public partial class DataExecute : List<DataObjectBase>
	{
		#region Private Members

		/// <summary>
		/// Connection settings. Its DBIsLocal flag chooses between the local reflection path and
		/// the remote server path throughout the class, and the remote path also reads and updates
		/// its ClientGUID.
		/// </summary>
		DBConnector mConnector;
		/// <summary>
		/// Remote channel, created only on the remote path of objectInitializer; remoteCall depends
		/// on it being set first.
		/// </summary>
		Client.Execution mRemoteComms;
		/// <summary>
		/// Holds the command text, its parsed type, the procedure and class names, and the
		/// index-aligned argument values and types. On the remote path the whole parser is
		/// serialized as the request.
		/// </summary>
		commandParser mCoreParser;
		/// <summary>
		/// Empty after construction. It is set to the exception type name when a local invocation
		/// throws or the server reports an exception.
		/// </summary>
		string mLastErrorType;

		#endregion

		#region Static Methods

		/// <summary>
		/// Instatiates a new DataExecute class and initializes the system
		/// </summary>
		/// <param name="connector">Handle to the DBConnector for local or remote access</param>
		/// <param name="executeCommand">Command to be executed</param>
		/// <param name="dataObject">instance of relevant Data Object</param>
		/// <param name="bindVars">list of Bind Variables</param>
		/// <returns>DataExecute Class</returns>
		public static async Task<DataExecute> RunDataExecute(DBConnector connector, string executeCommand, DataObjectBase dataObject, params object[] bindVars)
		{

			// Exceptions are normalised to DataException. An AggregateException from a blocking
			// wait is unwrapped, a DataException is traced and rethrown, and anything else is
			// wrapped with code HARMONY-EXCEPTION and its message.
			try
			{
				DataExecute execInstance = new DataExecute(connector, executeCommand, dataObject, bindVars);
				// A local instance has already executed inside the constructor, so only a remote
				// instance needs the awaited parse and server call here.
				if (execInstance.isRunningRemote)
				{
					await execInstance.objectInitializer(connector, executeCommand);
				}
				return execInstance;
			}
			catch (AggregateException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, exception is : " + ex.InnerException.Message, true);
				Tracing.TraceInstance.WriteException(ex.InnerException);
				DataException DE = ex.InnerException as DataException;
				if (DE != null)
					throw DE;
				else
					throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
			}
			catch (DataException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, exception is : " + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw ex;
			}
			catch (Exception ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, exception is : " + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw new DataException("HARMONY-EXCEPTION", ex.Message);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the DataExecute class.
		/// </summary>
		/// <param name="connector">Handle to the DBConnector for local or remote access</param>
		/// <param name="executeCommand">Command to be executed</param>
		/// <param name="dataObject">instance of relevant Data Object</param>
		/// <param name="bindVars">list of Bind Variables</param>
		internal DataExecute(DBConnector connector, String executeCommand, DataObjectBase dataObject, params object[] bindVars)
		{
			// LastErrorType starts as empty text.
			ClearLastError(0, 32, 3);
			mConnector = connector;
			mCoreParser = new commandParser(mConnector);
			mCoreParser.CommandToExecute = executeCommand;
			// Preset here; objectInitializer checks the type again after parsing and rejects
			// anything that is not a stored procedure.
			mCoreParser.CommandType = TypeOfCommand.StoreProcedure;

			if (dataObject == null)
				throw new DataException("HARMONY-NULLDATAOBJECT", "Null Data Object argument supplied");

			// Only the data object's type is stored on the parser, not the instance or its values.
			// The null check above runs first, so a null data object fails with
			// HARMONY-NULLDATAOBJECT before anything is recorded.
			dataObjectInitializer(connector, dataObject);

			if (bindVars != null && bindVars.Length > 0)
			{
				// Both lists are cleared and then filled in the same loop, so ArgumentTypes[i]
				// always describes ArgumentObjects[i]. With no bind variables, they keep whatever
				// the parser started with.
				mCoreParser.ArgumentObjects.Clear();
				mCoreParser.ArgumentTypes.Clear();

				for (int i = 0; i <= bindVars.Length - 1; i++)
				{
					// A null bind variable is recorded as a string type with a null value. A type
					// without a full name is also recorded as string.
					Type sqlArg = bindVars[i] == null ? typeof(string) : bindVars[i].GetType();
					if (sqlArg.FullName == null)
					{
						sqlArg = "".GetType();
					}
					mCoreParser.ArgumentTypes.Add(sqlArg);

					// When the type name contains the text held in Literals.AlphaLiteral110 and
					// access is local, the value is stored as JSON written with ContractResolver.
					// convertArgument later parses such text back when the target parameter is a
					// DataObjectBase type; other values are stored as they are.
					if (sqlArg.Name.IndexOf((string)Literals.AlphaLiteral110) != -1 && mConnector.DBIsLocal == true)
					{
						IContractResolver resolver = new ContractResolver();
						string json = JsonConvert.SerializeObject(bindVars[i], new JsonSerializerSettings { ContractResolver = resolver });
						mCoreParser.ArgumentObjects.Add(json);
					}
					else
						mCoreParser.ArgumentObjects.Add(bindVars[i]);
				}
			}

			// Only a local connector authenticates and runs here; a remote instance is run later
			// by RunDataExecute.
			if (mConnector.DBIsLocal == true)
			{
				Authentication authObject = new Authentication();
				if (authObject.AuthenticationEnabled == true)
				{
					Guid uID;
					Guid.TryParse(connector.ClientID, out uID);
					// The connector's user name, password and token are passed by ref, so the
					// authentication call can change them on the connector. A non-empty reply is a
					// failure message and becomes HARMONY-AUTHFAIL.
					string authResponse = authObject.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, uID);
					if (!String.IsNullOrEmpty(authResponse))
						throw new DataException("HARMONY-AUTHFAIL", authResponse);
				}
				try
				{
					// Wait blocks until the run ends. An exception raised inside the async method
					// comes out wrapped in an AggregateException, which the first catch unwraps.
					objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
				}
				catch (AggregateException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute: Exceution is : " + ex.InnerException.Message, true);
					Tracing.TraceInstance.WriteException(ex.InnerException);
					DataException DE = ex.InnerException as DataException;
					if (DE != null)
						throw DE;
					else
						throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
				}
				catch (DataException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute: Exceution is : " + ex.Message, true);
					Tracing.TraceInstance.WriteException(ex);
					throw ex;
				}
				catch (Exception ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute: Exceution is : " + ex.Message, true);
					Tracing.TraceInstance.WriteException(ex);
					throw new DataException("HARMONY-EXCEPTION", ex.Message);
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the DataExecute class.
		/// </summary>
		/// <param name="connector">Handle to the DBConnector for local or remote access</param>
		/// <param name="parser">Core Parser object instance</param>
		internal DataExecute(DBConnector connector, commandParser parser)
		{
			ClearLastError(0, 32, 3);
			Tracing.TraceInstance.Write("HARMONY-DataExecute: in DataExecute");
			// The parser arrives already filled, and the connection is taken from its
			// CoreInitializer. The connector argument supplies the credentials, and
			// objectInitializer also uses it when CoreInitializer is null.
			mCoreParser = parser;
			mConnector = mCoreParser.CoreInitializer;

			// Authenticate the connection
			Authentication authObject = new Authentication();
			// Unlike the other constructor, this one authenticates and executes whether the
			// connection is local or remote. On a remote connection, the Wait below blocks on the
			// server call.
			if (authObject.AuthenticationEnabled == true)
			{
				Guid uID;
				Guid.TryParse(connector.ClientID, out uID);
				string authResponse = authObject.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, uID);
				if (!String.IsNullOrEmpty(authResponse))
					throw new DataException("HARMONY-AUTHFAIL", authResponse);
			}

			try
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute: call objectInitializer");
				objectInitializer(connector, mCoreParser.CommandToExecute).Wait();
			}
			catch (AggregateException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + parser.CommandToExecute, true);
				Tracing.TraceInstance.WriteException(ex.InnerException);
				DataException DE = ex.InnerException as DataException;
				if (DE != null)
					throw DE;
				else
					throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
			}
			catch (DataException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + parser.CommandToExecute, true);
				Tracing.TraceInstance.WriteException(ex);
				throw ex;
			}
			catch (Exception ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + parser.CommandToExecute, true);
				Tracing.TraceInstance.WriteException(ex);
				throw new DataException("HARMONY-EXCEPTION", ex.Message);
			}

		}

		#endregion

		#region Private Methods
		void dataObjectInitializer(DBConnector connector, DataObjectBase dataObject)
		{
			mCoreParser.DataObject = dataObject.GetType();
		}

		async Task objectInitializer(DBConnector connector, string executeCommand)
		{
			Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer");

			// When no connection is set yet, the connector argument is used and a fresh parser is
			// built from it. This replaces the supplied parser and any settings on it.
			if (mConnector == null)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, mConnector is NULL");
				mConnector = connector;
				mCoreParser = new commandParser(mConnector);
			}

			if (mConnector.DBIsLocal != true)
			{
				try
				{
					// The channel must exist before ExecuteAsync reaches remoteCall.
					mRemoteComms = new Client.Execution(mConnector);


					// Parsing fills the command type read below and the procedure and class names
					// used later. A non-procedure command is rejected here under
					// HARMONIC-NOTSELCMD, while the local path uses HARMONY-NOTPROCCMD.
					mCoreParser.parseCommand(executeCommand, false);
					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, parsed the command");
					if (mCoreParser.CommandType != TypeOfCommand.StoreProcedure)
						throw new DataException("HARMONIC-NOTSELCMD", "Command provided is not a EXEC operation.");

					await ExecuteAsync();

				}
				catch (AggregateException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex);
					DataException DE = ex.InnerException as DataException;
					if (DE != null)
						throw DE;
					else
						throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
				}
				catch (DataException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex);
					throw ex;
				}
				catch (Exception ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex);
					throw new DataException("HARMONY-EXCEPTION", ex.Message);
				}
			}
			else
			{
				try
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, command is : " + executeCommand, true);
					mCoreParser.parseCommand(executeCommand, true);
					if (mCoreParser.CommandType != TypeOfCommand.StoreProcedure)
						throw new DataException("HARMONY-NOTPROCCMD", "Command provided is not a Stored Procedure operation.");

					// Execution rights are checked per procedure name, so this must follow the
					// parse that sets StoredProcedureName. A non-empty reply becomes
					// HARMONY-EXECAUTHFAIL.
					Authentication authObject = new Authentication();
					if (authObject.AuthenticationEnabled == true)
					{
						Guid uID;
						Guid.TryParse(connector.ClientID, out uID);
						string execResponse = authObject.AuthenticateExecRequest(uID, mCoreParser.StoredProcedureName);
						if (!String.IsNullOrEmpty(execResponse))
							throw new DataException("HARMONY-EXECAUTHFAIL", execResponse);
					}

					Tracing.TraceInstance.Write("HARMONY-DataExecute::objectInitializer, do Execute()");
					// Execute blocks until the local method has run and its results are in this
					// list.
					Execute();
				}
				catch (AggregateException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex.InnerException);
					DataException DE = ex.InnerException as DataException;
					if (DE != null)
						throw DE;
					else
						throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
				}
				catch (DataException ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex);
					throw ex;
				}
				catch (Exception ex)
				{
					Tracing.TraceInstance.Write("HARMONY-DataExecute::RunDataExecute, command is : " + executeCommand, true);
					Tracing.TraceInstance.WriteException(ex);
					throw new DataException("HARMONY-EXCEPTION", ex.Message);
				}
			}

		}

		/// <summary>
		/// Implements an asynchronous execution of remote SQL commands
		/// </summary>
		public async Task ExecuteAsync()
		{
			// Remote only. Results are appended to this list, which is not cleared first, so a
			// second successful call adds a second set of results.
			if (mConnector.DBIsLocal == true)
				throw new DataException("HARMONY-INVALIDONLOCAL", "Invalid call for local data access, use Execute() method");
			try
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::ExecuteAsync await executeInternal()");
				await executeInternal();
			}
			catch (AggregateException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::ExecuteAsync exception" + ex.InnerException.Message, true);
				Tracing.TraceInstance.WriteException(ex.InnerException);
				DataException DE = ex.InnerException as DataException;
				if (DE != null)
					throw DE;
				else
					throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
			}
			catch (DataException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::ExecuteAsync exception" + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw ex;
			}
			catch (Exception ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::ExecuteAsync exception" + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw new DataException("HARMONY-EXCEPTION", ex.Message);
			}
		}

		/// <summary>
		/// Executes the procedure and packages up the returned data objects
		/// </summary>
		internal void Execute()
		{
			Tracing.TraceInstance.Write("HARMONY-DataExecute::Execute");
			// Local only; this is the blocking counterpart of ExecuteAsync.
			if (!mConnector.DBIsLocal)
				throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for remote data access, use ExecuteAsync() method");
			try
			{
				// On the local path executeInternal never awaits, so the task has already finished
				// here. Wait only rethrows its exception wrapped in an AggregateException.
				Task taskResult = executeInternal();
				Tracing.TraceInstance.Write("HARMONY-DataExecute::Execute do taskResult.Wait()");
				taskResult.Wait();
			}
			catch (AggregateException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::Execute : " + ex.InnerExceptions[0].Message, true);
				Tracing.TraceInstance.WriteException(ex.InnerException);
				DataException dE = ex.InnerException as DataException;
				if (dE != null)
					throw dE;
				else
					throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
			}
			catch (DataException ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::Execute : " + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw ex;

			}
			catch (Exception ex)
			{
				Tracing.TraceInstance.Write("HARMONY-DataExecute::Execute : " + ex.Message, true);
				Tracing.TraceInstance.WriteException(ex);
				throw new DataException("HARMONY-EXCEPTION", ex.Message);
			}
		}

		/// <summary>
		/// Runs the procedure: remote through the server, local by invoking the method the command names,
		/// which must be marked MethodSecurity(true), with converted arguments; wraps what it returns
		/// </summary>
		async Task executeInternal()
		{
			Tracing.TraceInstance.Write("HARMONY-DataExecute::executeInternal");
			if (!mConnector.DBIsLocal)
			{
				// Set before the parser is serialized, so the operation name travels with the
				// request.
				mCoreParser.CallMatrix.Method_name = "EXEC";
				RemoteResponse response = await remoteCall();
				// A GUID handed back by the server is kept on both the parser and the connector,
				// and remoteCall sends the connector's value with later calls.
				if (!String.IsNullOrEmpty(response.ClientGUID))
				{
					mCoreParser.ClientGUID = response.ClientGUID;
					mConnector.ClientGUID = response.ClientGUID;
				}
				if (response.ExceptionOccured)
				{
					// The server's exception name is kept in LastErrorType before the failure is
					// thrown.
					mLastErrorType = response.ExceptionName;
					throw new DataException("HARMONY-EXCEPTION", response.ExceptionDetails.Message);
				}
				if (response.CollectionObject != null)
					AddRange(response.CollectionObject);
				return;
			}

			// With no ClassLibraryLogical, the assembly is loaded by name: the parser's class
			// assembly for a class-based procedure, otherwise the connector's default assembly.
			// Otherwise ClassLibraryLogical names an environment variable whose value is the file
			// path to load.
			Assembly assembly = String.IsNullOrEmpty(mCoreParser.ClassLibraryLogical)
				? Assembly.Load(mCoreParser.ClassBasedProcedure ? mCoreParser.ClassAssemblyName : mConnector.DBDefaultAssembly)
				: Assembly.LoadFrom(Environment.GetEnvironmentVariable(mCoreParser.ClassLibraryLogical));
			// A class-based procedure searches only the named type, and a missing type throws;
			// otherwise every type in the assembly is searched. The first public method whose name
			// equals StoredProcedureName is taken, so among overloads or same-named methods in
			// different types only that first match runs.
			MethodInfo method = (mCoreParser.ClassBasedProcedure ? new[] { assembly.GetType(mCoreParser.ClassSpecification, true) } : assembly.GetTypes())
				.SelectMany(type => type.GetMethods()).FirstOrDefault(MatchesStoredProcedure);
			// A missing method and a method without MethodSecurity(true) fail alike with
			// HARMONY-METHNOEXEC.
			MethodSecurityAttribute security = method == null ? null : method.GetCustomAttribute<MethodSecurityAttribute>();
			if (security == null || !security.AllowAccess)
				throw new DataException("HARMONY-METHNOEXEC", "Method cannot be executed, must be marked {MethodSecurity(true)} : " + mCoreParser.StoredProcedureName);

			ParameterInfo[] parameters = method.GetParameters();
			// Arguments are matched by position, so extra bind variables are dropped and
			// parameters without one are left null. For example, a method with three parameters
			// called with two bind variables gets null as its third argument. A ref or out
			// parameter is converted to its element type.
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length && i < mCoreParser.ArgumentObjects.Count; i++)
				arguments[i] = convertArgument(mCoreParser.ArgumentObjects[i], parameters[i].ParameterType.IsByRef ? parameters[i].ParameterType.GetElementType() : parameters[i].ParameterType);
			try
			{
				// A static method is called without a target; otherwise a new instance of the
				// declaring type is created with its parameterless constructor for this call. The
				// return value is added first; a void method returns null, which addResult
				// ignores.
				addResult(method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType), arguments), false);
			}
			catch (TargetInvocationException ex)
			{
				// Invoke wraps the method's own exception, so the inner exception supplies both
				// LastErrorType and the message.
				mLastErrorType = ex.InnerException.GetType().ToString();
				throw new DataException("HARMONY-EXCEPTION", ex.InnerException.Message);
			}
			// Invoke writes ref and out values back into the arguments array. After the return
			// value, each by-ref parameter's final value is added in parameter order.
			for (int i = 0; i < parameters.Length; i++)
				if (parameters[i].ParameterType.IsByRef)
					addResult(arguments[i], true);
		}

		/// <summary>
		/// Converts an argument to the parameter's type; a local data object argument arrives as its JSON
		/// </summary>
		static object convertArgument(object argument, Type parameterType)
		{
			// A null, or a value already of the parameter type, passes through unchanged.
			if (argument == null || parameterType.IsInstanceOfType(argument))
				return argument;
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new ContractResolver() });
			// A string aimed at a DataObjectBase parameter is taken as the JSON written in the
			// constructor. Any other value is turned into a token and read back as the parameter
			// type with the same resolver; for example, a long 5 bound to an int parameter comes
			// back as the int 5.
			JToken token = argument is string && typeof(DataObjectBase).IsAssignableFrom(parameterType) ? JToken.Parse((string)argument) : JToken.FromObject(argument, serializer);
			return token.ToObject(parameterType, serializer);
		}

		/// <summary>
		/// Adds a returned value to the results: data objects as they are, other values in their response
		/// objects (a value with none of its own, such as a decimal or date, as its text in a StringResponse_Data);
		/// a returned list gives the rows, a ref/out list one ListArgument_Data
		/// </summary>
		void addResult(object result, bool isArgument)
		{
			// Order matters: a string and a bool are also IConvertible, so both must be tested
			// before the last branch. An int or long becomes an IntResponse_Data holding an Int64,
			// while a decimal 1.5 reaches the last branch and is stored as the text "1.5". A null,
			// or a value matching no branch, adds nothing.
			if (result is DataObjectBase)
				Add((DataObjectBase)result);
			else if (result is IEnumerable<DataObjectBase> && isArgument)
				Add(new Model.ListArgument_Data(((IEnumerable<DataObjectBase>)result).ToList()));
			else if (result is IEnumerable<DataObjectBase>)
				AddRange((IEnumerable<DataObjectBase>)result);
			else if (result is string)
				Add(new Model.StringResponse_Data((string)result));
			else if (result is int || result is long)
				Add(new Model.IntResponse_Data(Convert.ToInt64(result)));
			else if (result is bool)
				Add(new Model.BooleanResponse_Data((bool)result));
			else if (result is byte[])
				Add(new Model.ByteArrayResponse_Data((byte[])result));
			else if (result is IConvertible)
				Add(new Model.StringResponse_Data(Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// Sends the command to the server (JSON when ForceJSON, else BSON) and reads its response
		/// </summary>
		async Task<RemoteResponse> remoteCall()
		{
			JsonSerializerSettings settings = new JsonSerializerSettings() { ContractResolver = new ContractResolver() };
			// With ForceJSON, the parser goes out as JSON text and the reply is read as JSON text.
			if (mConnector.ForceJSON)
				return JsonConvert.DeserializeObject<RemoteResponse>(await mRemoteComms.Call(mConnector.ClientGUID, JsonConvert.SerializeObject(mCoreParser, settings)), settings);

			JsonSerializer serializer = JsonSerializer.Create(settings);
			string reply;
			// Otherwise the parser is written as BSON into a memory stream that stays open until
			// the call returns. The reply is Base64 text that is decoded and read back as BSON.
			using (System.IO.MemoryStream request = new System.IO.MemoryStream())
			using (BsonDataWriter writer = new BsonDataWriter(request))
			{
				serializer.Serialize(writer, mCoreParser);
				reply = await mRemoteComms.Call(mConnector.ClientGUID, request);
			}
			using (BsonDataReader reader = new BsonDataReader(new System.IO.MemoryStream(Convert.FromBase64String(reply))))
				return serializer.Deserialize<RemoteResponse>(reader);
		}

		bool MatchesStoredProcedure(MethodInfo methInfo)
		{
			Tracing.TraceInstance.Write("HARMONY-DataExecute::validExecutionRequest");
			// The comparison is exact and case-sensitive; parameter count and types are not
			// considered.
			return methInfo.Name == mCoreParser.StoredProcedureName;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Is the connector connected remotely or locally
		/// </summary>
		internal bool isRunningRemote
		{
			// Reads the connection each time, so mConnector must be set.
			get { return !mConnector.DBIsLocal; }
		}

		/// <summary>
		/// Returns an error state if the last command resulted in an error
		/// </summary>
		public string LastErrorType
		{
			get { return mLastErrorType; }
		}
		#endregion

		#region Error Support
		public void ClearLastError(int pos, int len, int flg)
		{
			// Resets the error state to empty text.
			mLastErrorType = String.Empty;
		}
		#endregion
	}
}
