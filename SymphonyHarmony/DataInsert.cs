/*
 * Inserts one record into a table, either in the local process through Synergy file I/O or on a
 * remote server by sending the serialized command parser and reading back a response. The static
 * Run methods build an instance whose constructor parses the command and, for a local connector,
 * performs the whole insert at once; for a remote connector the constructor stops after setup and
 * the Run method then awaits objectInitializer. Both routes pass through executeInternal and
 * putResultsInObject, which either store the mapped record locally or exchange JSON or BSON with
 * the server. mCoreParser, mMemPnt and mStructureSize are filled during construction and read
 * later by the store, and mInsertCount is the guard that stops a second run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Serialization;
using Symphony.Conductor;
using Symphony.Conductor.Model;
using Symphony.Harmony.Client;
using Symphony.Harmony.Enumerations;
using Symphony.Harmony.Core;
using Symphony.Harmony.Model;
using Symphony.Harmony.Server;
using Synergex.SynergyDE;

namespace Symphony.Harmony
{
	public partial class DataInsert : IDisposable
	{
		#region "Private members"
		/// <summary>
		/// Decides every branch below through DBIsLocal; its ClientGUID can be overwritten by a
		/// remote reply.
		/// </summary>
		private Symphony.Harmony.DBConnector mConnector;
		/// <summary>
		/// Created only on the remote path in objectInitializer, so it stays null for local
		/// inserts.
		/// </summary>
		private Symphony.Harmony.Client.Execution mRemoteComms;
		/// <summary>
		/// Memory location of the record image, returned by the parser's dataObjectInitializer and
		/// read by localPutResultsInObject to map the record.
		/// </summary>
		private int mMemPnt;
		/// <summary>
		/// Length in bytes of the record image, set through the out argument of the same call that
		/// sets mMemPnt.
		/// </summary>
		private int mStructureSize;
		private Core.commandParser mCoreParser;
		/// <summary>
		/// Stays 0 until an insert finishes; executeInternal runs only while it is 0, so a
		/// completed insert is never repeated on this instance.
		/// </summary>
		private long mInsertCount = 0;
		/// <summary>
		/// Stays empty unless a local insert-with-response reads the stored key or a remote reply
		/// carries a StringResponse_Data.
		/// </summary>
		private string mKeyValue = "";
		/// <summary>
		/// Handles allocated while loading the data object; Dispose releases them.
		/// </summary>
		private MemHandles mMemHandles = new MemHandles();
		#endregion

		#region Public Static Methods
		/// <summary>
		/// Returns the number of records inserted: 1 after a local store, or the IntResponse_Data
		/// value sent back by the server.
		/// </summary>
		public static async Task<long> RunDataInsert(
			[In] DBConnector connector,
			[In] string insertCommand,
			[In] DataObjectBase dataObject)
		{
			long _result = default(long);

			// Every failure leaves as a DataException with code HARMONY-EXCEPTION; the using
			// declaration disposes the instance before either catch block runs.
			try
			{
				using DataInsert di = new DataInsert(connector,insertCommand,dataObject,false);

				// A local insert has already finished inside the constructor, so only the remote
				// path still has work to do here.
				if(di.isRunningRemote)
					await di.objectInitializer(connector, insertCommand, false);

				_result = di.mInsertCount;
			}
			catch(AggregateException varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::RunDataUpdate, exception is : {varException.InnerException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException.InnerException);
				throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
			}
			catch(Exception varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::RunDataUpdate, exception is : {varException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException);
				throw new DataException("HARMONY-EXCEPTION", varException.Message);
			}

			return _result;
		}

		/// <summary>
		/// Same flow as RunDataInsert, but it sets the parser's response flag and returns the
		/// inserted record's key instead of a count, or an empty string when no key was produced.
		/// </summary>
		public static async Task<string> RunDataInsertWithResponse(
			[In] DBConnector connector,
			[In] string insertCommand,
			[In] DataObjectBase dataObject)
		{
			string ret_value = default(string);

			try
			{
				using DataInsert di = new DataInsert(connector,insertCommand,dataObject,true);

				if(di.isRunningRemote)
					await di.objectInitializer(connector, insertCommand, true);

				ret_value = di.mKeyValue;
			}
			catch(AggregateException varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::RunDataUpdate, exception is : {varException.InnerException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException.InnerException);
				throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
			}
			catch(Exception varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::RunDataUpdate, exception is : {varException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException);
				throw new DataException("HARMONY-EXCEPTION", varException.Message);
			}

			return ret_value;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// True when the connector is not local; the static Run methods use it to decide whether
		/// they must still await the remote call.
		/// </summary>
		internal Boolean isRunningRemote
		{
			get {return(!mConnector.DBIsLocal);}
		}

		public long InsertCount
		{
			get {return mInsertCount;}
		}

		public string KeyValue
		{
			get {return mKeyValue;}
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Builds an instance from a parser that already holds a parsed command and data object
		/// type; it accepts only local connectors and runs the insert before returning.
		/// </summary>
		internal DataInsert(
			[In] DBConnector connector,
			[In] Symphony.Harmony.Core.commandParser parser, [In] bool doingInsertWithReturn)
		{
			mConnector = connector;
			mCoreParser = parser;
			
			if(mConnector.DBIsLocal == false)
				throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for Remote data access.");

			//  Security
			//  ========
			Symphony.Harmony.Server.Authentication oAuth = new Server.Authentication();

			// With authentication on, the connection must pass before any data is touched; a
			// non-empty message means it was refused.
			if(oAuth.AuthenticationEnabled == true)
			{
				string _errMsg;
				// If ClientID is not a GUID, result holds Guid.Empty and is passed on unchanged.
				var parsed = Guid.TryParse(connector.ClientID, out Guid result);

				// The credentials go by ref, so the authentication call can replace the user name,
				// password and token on the connector.
				_errMsg = oAuth.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, result);

				if(!String.IsNullOrEmpty(_errMsg))
					throw new DataException("HARMONY-AUTHFAIL", _errMsg);
			}

			try
			{
				// A fresh instance of the parser's data object type supplies the record layout
				// that dataObjectInitializer maps into memory.
				DataObjectBase dataObjectRecord = (DataObjectBase) Activator.CreateInstance(mCoreParser.DataObject);
				dataObjectInitializer(connector,dataObjectRecord);
				// Blocks on the async initializer; a failure inside it comes back wrapped in
				// AggregateException, and the first catch unwraps it.
				objectInitializer(connector, parser.CommandToExecute, doingInsertWithReturn).Wait();
			}
			catch(AggregateException varException)
			{
				Dispose();
				throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
			}
			catch(DataException varException)
			{
				throw new DataException("HARMONY-EXCEPTION", varException.Message);
			}
			catch(Exception varException)
			{
				throw new DataException("HARMONY-EXCEPTION", varException.Message);
			}
		}

		/// <summary>
		/// Main entry used by the static Run methods. It builds a parser set up for an insert and
		/// loads the data object for both local and remote connectors, then completes the insert
		/// only when the connector is local.
		/// </summary>
		internal DataInsert(
			[In] DBConnector connector,
			[In] string insertCommand,
			[In] DataObjectBase dataObject, [In] bool doingInsertWithReturn)
		{
			mConnector = connector;

			if(dataObject == null)
				throw new DataException("HARMONY-NULLDATAOBJECT", "Null Data Object argument suppied");

			// The parser gets the data object here, so its record image exists before
			// dataObjectInitializer maps it on the next call.
			mCoreParser = new commandParser(mConnector, dataObject);
			mCoreParser.CommandToExecute = insertCommand;
			mCoreParser.CommandType = TypeOfCommand.Insertion;
			mCoreParser.DoingInsertWithResponse = doingInsertWithReturn;

			// Runs before the local/remote split, so memory handles are allocated even for remote
			// inserts and are released when the Run method disposes the instance.
			dataObjectInitializer(connector,dataObject);

			if(mConnector.DBIsLocal == true)
			{		
				//  Security
				//  ========
				Symphony.Harmony.Server.Authentication oAuth = new Server.Authentication();

				// Local inserts are authenticated in this process; for remote ones the server
				// performs its own checks.
				if(oAuth.AuthenticationEnabled == true)
				{
					string _errMsg;
					var parsed = Guid.TryParse(connector.ClientID, out Guid result);

					_errMsg = oAuth.AuthenticateConnection(ref connector.DBUserName, ref connector.DBPassword, ref connector.DBAuthToken, result);

					if(!String.IsNullOrEmpty(_errMsg))
					{
						Dispose();
						throw new DataException("HARMONY-AUTHFAIL", _errMsg);
					}
				}
				try
				{
					// Performs the local insert synchronously; after this call mInsertCount and
					// mKeyValue hold the result.
					objectInitializer(connector, mCoreParser.CommandToExecute, doingInsertWithReturn).Wait();
				}
				catch(AggregateException varException)
				{
					Dispose();
					Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert: Exceution is : {varException.InnerException.Message}", true);
					Core.Tracing.TraceInstance.WriteException(varException.InnerException);
					throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
				}
			}
			else
				return;
		}
		#endregion

		#region Private methods
		//=============================================================
		// Initialise this data object
		//=============================================================
		private async Task objectInitializer(
			[In] DBConnector connector,
			[In] string insertCommand, [In] bool doingInsertWithReturn)
		{
			Core.Tracing.TraceInstance.Write("HARMONY-DataInsert::objectInitializer");

			// When the instance has no connector yet, it takes the one given and builds a parser
			// from the connector alone.
			if(mConnector == null)
			{
				Core.Tracing.TraceInstance.Write("HARMONY-DataInsert::objectInitializer, mConnect is NULL");
				mConnector = connector;
				mCoreParser = new Core.commandParser(mConnector);
				mCoreParser.DoingInsertWithResponse = doingInsertWithReturn;
			}
			// The remote branch parses without local resolution (second argument false) and leaves
			// execution to the server; the local branch parses with true and must resolve a table
			// name.
			if(mConnector.DBIsLocal == false)
			{
				try
				{
					// A new client is created on each remote run and later used by
					// putResultsInObject.
					mRemoteComms = new Client.Execution(mConnector);

					mCoreParser.parseCommand(insertCommand, false);

					if(mCoreParser.CommandType != TypeOfCommand.Insertion)
						throw new DataException("HARMONIC-NOTUPDCMD", "Command provided is not a INSERT operation.");

					await executeAsync();
				}
				catch(Exception varException)
				{
					Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::objectInitializer, exception is : {varException.Message}", true);
					Core.Tracing.TraceInstance.WriteException(varException);
					throw new DataException("HARMONY-EXCEPTION", varException.Message);
				}
			}
			else
			{
				try
				{
					Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::objectInitializer, command is : {insertCommand}", true);
					mCoreParser.parseCommand(insertCommand, true);

					if(mCoreParser.CommandType != TypeOfCommand.Insertion)
						throw new DataException("HARMONIC-NOTSELCMD", "Command provided is not an INSERT operation.");

					// Parsing can succeed and still leave no table, for example when the file
					// cannot be determined; without a name there is nothing to open.
					if(String.IsNullOrEmpty(mCoreParser.TableName))
						throw new DataException("HARMONIC-TBLFILENOTDEF", "Table or file name is not defined or cannot be determined.");

					// Server - Security for insert requests !
					// =======================================
					// Columns, are we allowed to insert into these columns for the specified database and their respective tables
					// CRUD - Create (C) permission required.
					// -------------------------------------------------------------------------------------------------------
					Authentication oAuth = new Server.Authentication();
					
					if(oAuth.AuthenticationEnabled == true)
					{
						var uuid = new Guid();
						var guidValid = Guid.TryParse(connector.ClientID, out uuid);
						string errMsg;

						// Asks for Create permission on the parsed table, the listed columns (held
						// in SelectFields) and the record image about to be stored.
						errMsg = oAuth.AuthenticateInsertRequest(uuid, 
							mCoreParser.TableName,
							mCoreParser.SelectFields,
							mCoreParser.DataObjectRecord.SynergyRecord);

						if(!String.IsNullOrEmpty(errMsg))
							throw new DataException("HARMONY-INSERTAUTHFAIL", errMsg);
						// -------------------------------------------------------------------------------------------------------
					}

					// Runs synchronously by blocking on executeInternal, so this async method has
					// nothing to await on the local path.
					this.Execute();
				}
				catch(System.InvalidOperationException varException)
				{
					Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::objectInitializer, exception is: {varException.Message}", true);
					Core.Tracing.TraceInstance.WriteException(varException);
					// An InvalidOperationException here is reported as a missing table mapping
					// method, naming the mapper method from the parser's core initializer.
					throw new DataException("HARMONY-TMMNOTFOUND", $"Table mapping method can not be found: {mCoreParser.CoreInitializer.DBMapperMethod}");
				}
				catch(Exception varException)
				{
					Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::objectInitializer, exception is: {varException.Message}", true);
					Core.Tracing.TraceInstance.WriteException(varException);
					throw new DataException("HARMONY-EXCEPTION", varException.Message);
				}
			}
		}
		//=============================================================
		// Run the insert on remote or locally
		//=============================================================
		private async Task executeAsync()
		{            
			// Remote only; local callers must use Execute, which blocks on the same internal task.
			if(this.mConnector.DBIsLocal == true)
				throw new DataException("HARMONY-INVALIDONLOCAL", "Invalid call for local data access, use Execute() method");

			// *************************************************************************
			try
			{
				Core.Tracing.TraceInstance.Write("HARMONY-DataInsert::ExecuteAsync await executeInternal()");
				await executeInternal();
			}
			catch(AggregateException varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::ExecuteAsync exception{varException.InnerException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException.InnerException);
				throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
			}
		}
		#endregion
		
		#region Public methods
		/// <summary>
		/// Public synchronous entry for local inserts; remote connectors are refused, and a failing
		/// task is unwrapped to its first inner exception.
		/// </summary>
		public void Execute()
		{
			if(mConnector.DBIsLocal == false)
				throw new DataException("HARMONY-INVALIDONREMOTE", "Invalid call for remote data access, use RunDataUpdate() static method");

			// *************************************************************************
			Task taskResult = executeInternal();

			try
			{
				Core.Tracing.TraceInstance.Write("HARMONY-DataInsert::Execute do taskResult.Wait()");
				taskResult.Wait();
			}
			catch(AggregateException varException)
			{
				Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::Execute : {varException.InnerException.Message}", true);
				Core.Tracing.TraceInstance.WriteException(varException.InnerException);
				throw new DataException("HARMONY-EXCEPTION", varException.InnerException.Message);
			}
		}

		private async Task executeInternal()
		{
			Core.Tracing.TraceInstance.Write("HARMONY-DataInsert::executeInternal");


			// Example: after a local store sets the count to 1, a second Execute call skips
			// everything and returns without touching the file.
			if(mInsertCount == 0)
			{
				if(mConnector.DBIsLocal == false)
				{			
					// Create INSERT Call Matrix
					// =========================
					// Initialise the call matrix for Remote services
					mCoreParser.CallMatrix.Method_name = "INSERT";
					// Sets the method name to INSERT in the call matrix that is serialized with
					// the parser and sent to the server.
					await putResultsInObject();
				}
				else
				{
					// Create INSERT Call matrix for local operations
					// ==============================================
					try
					{
						await putResultsInObject();
					}
					catch(Exception varException)
					{
						Core.Tracing.TraceInstance.Write($"HARMONY-DataInsert::executeInternal : {varException.Message}", true);
						Core.Tracing.TraceInstance.WriteException(varException);
						throw;
					}
				}
			}
		}

		private async Task putResultsInObject()
		{
			if(this.mConnector.DBIsLocal == true)
			{
				localPutResultsInObject();
			}
			else
			{
				// *********************************************
				// you are attempting to execute the command remotely
				// so, you now need to get the results.
				RemoteResponse response = new RemoteResponse();

				// Both serialization branches below assign a new value to response, so this preset
				// failure state is replaced once a reply is read.
				response.ExceptionOccured = true;

				response.ExceptionDetails = new DataException("HARMONY-NOSERVER", "No server response");

				if(mConnector.ForceJSON == true)
				{
					#region JSON Based Serialization


					// ******************************************************************************
					// This ideally calls the remote and serializes / deserializes all in one hit !
					// ******************************************************************************

					IContractResolver _contractResolver = new Core.ContractResolver();
					
					// The whole parser, including the command, the record and the call matrix, is
					// the request; the custom contract resolver decides which members are sent and
					// read.
					var jsonCommand = JsonConvert.SerializeObject(mCoreParser, new JsonSerializerSettings(){ ContractResolver = _contractResolver });
					Debug.WriteLine($"(JSON)Making the remote call : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
					var jsonResponse = await mRemoteComms.Call(mConnector.ClientGUID, jsonCommand);
					Debug.WriteLine($"(JSON)Returned from the remote call : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
					Debug.WriteLine($"(JSON)Starting deserialisation : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
					response = JsonConvert.DeserializeObject<RemoteResponse>(jsonResponse, new JsonSerializerSettings(){ ContractResolver = _contractResolver });

					Debug.WriteLine($"(JSON)Finished deserialisation : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
					#endregion
				}
				else
				{
					#region BSON Based Serialization

					IContractResolver _contractResolver = new Core.ContractResolver();
					using(MemoryStream ms = new MemoryStream())
					using(BsonDataWriter writer = new BsonDataWriter(ms))
					{
						Debug.WriteLine($"(BSON)Start to serialize the command: {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
						JsonSerializer serializer = new JsonSerializer() ;
						serializer.ContractResolver = _contractResolver;
						serializer.Serialize(writer, mCoreParser);
						Debug.WriteLine($"(BSON)End of serialize the command: {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
						Debug.WriteLine($"(BSON)Making the remote call : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
						// The BSON request goes as the stream, and the reply comes back as a
						// Base64 string that is decoded before BSON reading.
						var jsonResponse = await mRemoteComms.Call(mConnector.ClientGUID, ms);
						Debug.WriteLine($"(BSON)Returned from the remote call : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");

						byte[] bytes = Convert.FromBase64String(jsonResponse);

						using(MemoryStream newMs = new MemoryStream(bytes))
						using (BsonDataReader reader = new BsonDataReader(newMs))
						{
							JsonSerializer serializerNew = new JsonSerializer();
							serializerNew.ContractResolver = _contractResolver;
							Debug.WriteLine($"(BSON)Starting deserialisation : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
							response = serializerNew.Deserialize<RemoteResponse>(reader);
							Debug.WriteLine($"(BSON)Finished deserialisation : {Core.Tracing.TraceInstance.FormatDateTime(mConnector)}");
							
						}
					}
					#endregion
				}
				// *********************************************
				// quickly get some basic core back into our object
				if(!String.IsNullOrEmpty(response.ClientGUID))
				{
					mCoreParser.ClientGUID = response.ClientGUID;
					mConnector.ClientGUID = response.ClientGUID;
				}

				// Before we do anything, if an exception has occured.
				// ---------------------------------------------------
				if(response.ExceptionOccured == true)
				{
					throw new DataException( "HARMONY-EXCEPTION", response.ExceptionDetails.Message);
				}

				if(response.CollectionObject != null)
				{
					DataObjectBase dataObjectRecord = (DataObjectBase) Activator.CreateInstance(mCoreParser.DataObject);
					
					// Each StringResponse_Data item sets the key and every other item is read as
					// IntResponse_Data for the count; when several are present, the last of each
					// kind wins.
					foreach(var item in response.CollectionObject)
					{
						dataObjectRecord = item;
						if(dataObjectRecord is StringResponse_Data)
							mKeyValue = ((StringResponse_Data)dataObjectRecord).StringValue;
						else
							mInsertCount = ((IntResponse_Data)dataObjectRecord).IntValue;
					}
				}
			}
		}
		#endregion

		#region Local Operations
		//=============================================================
		// Set the data object type and load its record into the record area
		//=============================================================
		private void dataObjectInitializer(
			[In] DBConnector connector,
			[In] DataObjectBase dataObject)
		{
			// The parser copies the data object into memory it allocates under mMemHandles and
			// returns its location and size for the later store.
			mMemPnt = mCoreParser.dataObjectInitializer(dataObject, mMemHandles, out mStructureSize);
		}

		//=============================================================
		// Store the record (with any VALUES) in the table's file
		//=============================================================
		private void localPutResultsInObject()
		{
			// Fixed channel number, used for the open, the store, the key read and the close.
			int channel = _NS_SymphonyHarmony.Literals.IntegerLiteral91;
			// Maps an alpha descriptor of mStructureSize bytes onto the record image at mMemPnt,
			// using MemMapperLayout's one-byte descriptor as the template.
			AlphaDesc record = (AlphaDesc)SysRoutines.hatm1(MemMapperLayout.memberDescriptor.CopyDesc().RelRangeNC(1, mStructureSize), mMemPnt);

			// The parsed VALUES are written into the mapped record before it is stored.
			mCoreParser.applyValueItems(record);
			SysRoutines.ioopen(IntegerDesc.WrapDesc(ref channel), _NS_SymphonyHarmony.Literals.AlphaLiteral106, AlphaDesc.Cnvrt(mCoreParser.TableName));
			// The finally block closes the channel even when the store or the key read throws.
			try
			{
				Core.FileHookManagment hookManager = new Core.FileHookManagment(channel);
				SysRoutines.iostore(channel, record);
				// Set only after the store returns, so a failed store leaves the count at 0.
				mInsertCount = 1;

				// The key is read from the stored record on the same channel only when the caller
				// asked for a response.
				if(mCoreParser.DoingInsertWithResponse)
					mKeyValue = SysRoutines.f_keyval(IntegerDesc.Cnvrt(channel), record, _NS_SymphonyHarmony.Literals.IntegerLiteral91, VariantDesc.notPassedAlpha).ToString();
			}
			finally
			{
				SysRoutines.ioclose(channel);
			}
		}

		/// <summary>
		/// Releases the memory handles that dataObjectInitializer allocated; both constructors and
		/// the Run methods call it.
		/// </summary>
		public void Dispose()
		{
			SysRoutines.disposeHandles(mMemHandles);
		}

		/// <summary>
		/// Layout template whose single descriptor is widened by localPutResultsInObject to the
		/// full record length.
		/// </summary>
		[SynStruct(md=132, sz=1, nm="Symphony.Harmony.DataInsert.localPutResultsInObject.memMapper")]
		private sealed class MemMapperLayout
		{
			public static AlphaDesc memberDescriptor = AlphaDesc.CreateRelative(0, 1);
		}
		#endregion
	}
}
