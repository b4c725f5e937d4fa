/*
 * Tests Harmony services outside WPF: DBConnector parsing, authentication through a plug-in class
 * named by a logical, IO hook construction, select lock retries, tracing, error text lookup and
 * REST parameter serialization. Logicals are environment variables here. setLogical records each
 * one so that Dispose can clear them; Dispose also resets ThreadSafe.RunningAsServer and deletes
 * the temporary folder. xUnit builds a new instance for each test, so each test gets its own
 * folder. The plug-in and hook classes report what they saw through static fields that the tests
 * read after each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Symphony.Conductor.Static;
using Symphony.Harmony;
using Symphony.Harmony.Core;
using Symphony.Harmony.Exps;
using Symphony.Harmony.Security;
using Symphony.Harmony.Server;
using Symphony.Harmony.Types;
using Synergex.SynergyDE;
using Synergex.SynergyDE.IOExtensions;
using Xunit;

namespace Symphony.Tests
{
	/// <summary>
	/// Symphony Harmony jobs that run without WPF: connection strings, authentication, IO hooks, select record
	/// locks, tracing and error texts.
	/// </summary>
	public class HarmonyTests : IDisposable
	{
		/// <summary>
		/// A unique name per instance keeps runs from sharing files; it serves as the
		/// authentication and test data directory.
		/// </summary>
		readonly string mFolder = Path.Combine(Path.GetTempPath(), "harmony-" + Guid.NewGuid().ToString("N"));
		readonly List<string> mLogicals = new List<string>();

		public HarmonyTests() => Directory.CreateDirectory(mFolder);

		public void Dispose()
		{
			foreach (string name in mLogicals)
				Environment.SetEnvironmentVariable(name, null);
			ThreadSafe.RunningAsServer = false;
			// A recursive delete also removes the indexed files that tests created in the folder.
			Directory.Delete(mFolder, true);
		}

		void setLogical(string name, string value)
		{
			mLogicals.Add(name);
			Environment.SetEnvironmentVariable(name, value);
		}

		/// <summary>
		/// Serializing the connector to JSON exposes its parsed properties by name for the
		/// assertions.
		/// </summary>
		static JObject connection(DBConnector connector) => JObject.FromObject(connector);

		[Fact]
		public void DBConnector_ParsesLocalRemoteAndTokenConnectionStrings()
		{
			// The form is prefix:user/password!mapper, where the last dot splits off the method
			// and the first segment names the assembly: MapAsm.Mapping.TableMapper.MapTable gives
			// assembly MapAsm, class MapAsm.Mapping.TableMapper and method MapTable.
			JObject local = connection(new DBConnector("SymLocal:alice/secret!MapAsm.Mapping.TableMapper.MapTable"));
			Assert.True((bool)local["DBIsLocal"]);
			Assert.Equal("alice", (string)local["DBUserName"]);
			Assert.Equal("secret", (string)local["DBPassword"]);
			Assert.Equal("MapAsm", (string)local["DBMapperAssembly"]);
			Assert.Equal("MapAsm.Mapping.TableMapper", (string)local["DBMapperClass"]);
			Assert.Equal("MapTable", (string)local["DBMapperMethod"]);
			Assert.True(Guid.TryParse((string)local["ClientGUID"], out Guid _));

			JObject remote = connection(new DBConnector("SynRemote:bob/pw2@127.0.0.1:8080!MapAsm.Mapping.TableMapper.MapTable", HostServiceType.ConsoleServerTcp));
			Assert.False((bool)remote["DBIsLocal"]);
			Assert.Equal("bob", (string)remote["DBUserName"]);
			Assert.Equal("pw2", (string)remote["DBPassword"]);
			Assert.Equal("127.0.0.1:8080", (string)remote["DBServer"]);
			Assert.Equal("MapTable", (string)remote["DBMapperMethod"]);
			// A remote string takes its server from the part after @ and gets no client GUID,
			// unlike the local one.
			Assert.Null((string)remote["ClientGUID"]);

			// A credential part that starts with Bearer is taken as an auth token, and the user
			// name and password are left empty.
			JObject token = connection(new DBConnector("SymRemote:Bearer abc.def@127.0.0.1:8080!MapAsm.Mapping.TableMapper.MapTable"));
			Assert.Equal("Bearer abc.def", (string)token["DBAuthToken"]);
			Assert.Equal("", (string)token["DBUserName"]);
			Assert.Equal("", (string)token["DBPassword"]);
			Assert.Equal("127.0.0.1:8080", (string)token["DBServer"]);
		}

		[Fact]
		public void DBConnector_RejectsMissingModelMissingPasswordAndRelayWithoutKey()
		{
			// Each bad string fails with a DataException whose Mnemonic names the cause: no model
			// prefix, no password after the user name, and a relay server with no key or an empty
			// one.
			Assert.Equal("HARMONY-NODATACON", Assert.Throws<DataException>(() => new DBConnector("alice/secret!MapAsm.Mapping.TableMapper.MapTable")).Mnemonic);
			Assert.Equal("HARMONY-INVCONSTRING", Assert.Throws<DataException>(() => new DBConnector("SymLocal:alice!MapAsm.Mapping.TableMapper.MapTable")).Mnemonic);
			Assert.Equal("HARMONY-NOSRVKEY", Assert.Throws<DataException>(() => new DBConnector("SymRemote:alice/secret@127.0.0.1", HostServiceType.RelayServer)).Mnemonic);
			Assert.Equal("HARMONY-NOSRVKEY", Assert.Throws<DataException>(() => new DBConnector("SymRemote:alice/secret@127.0.0.1", HostServiceType.RelayServer, "")).Mnemonic);
		}

		/// <summary>
		/// The authentication plug-in the authentication logical names
		/// </summary>
		public class AuthenticationPlugin : ISymphonyAuthentication
		{
			/// <summary>
			/// Static, so the test can read which request type the last check carried.
			/// </summary>
			public static ClientRequestType LastRequestType;

			/// <summary>
			/// An empty string means accepted; any other text is the rejection message returned to
			/// the caller.
			/// </summary>
			public string ValidateUser(string username, string password, string authToken, Guid clientToken) =>
				username == "alice" && password == "secret" ? "" : "Unknown user " + username;

			public string ValidateRequest(Guid clientToken, ClientRequestType requestType, string requestName, List<FieldDataDefinition> fieldList, string dataArea)
			{
				LastRequestType = requestType;
				return "";
			}
		}

		Authentication authentication()
		{
			// Authentication loads the class by its assembly-qualified name and uses the temporary
			// folder as its data location.
			setLogical("SYMPHONY_AUTHENTICATION_CLASS", typeof(AuthenticationPlugin).AssemblyQualifiedName);
			setLogical("SYMPHONY_AUTHENTICATION_DATA", mFolder);
			return new Authentication();
		}

		static string authenticate(Authentication auth, string username, string password, Guid client)
		{
			string token = "";
			// AuthenticateConnection takes user, password and token by ref, so the helper's own
			// parameters and a local token are passed in.
			return auth.AuthenticateConnection(ref username, ref password, ref token, client);
		}

		[Fact]
		public void Authentication_AcceptsGoodUserAndRejectsBadOne()
		{
			Authentication auth = authentication();

			Assert.True(auth.AuthenticationEnabled);
			Assert.Equal("", authenticate(auth, "alice", "secret", Guid.NewGuid()));
			Assert.Equal("Unknown user mallory", authenticate(auth, "mallory", "secret", Guid.NewGuid()));
		}

		[Fact]
		public void Authentication_OnServerReusesCachedCredentialsOfTheClient()
		{
			Authentication auth = authentication();
			// Creates the indexed authentication data file in the data folder before the process
			// acts as a server.
			SysRoutines.CreateIndexedFile("SYMPHONY_AUTHENTICATION_DATA:authdata.ism", 748, 0, 36);
			ThreadSafe.RunningAsServer = true;
			Guid client = Guid.NewGuid();

			// As a server, a client that has logged in once authenticates again with empty
			// credentials, while an unknown client GUID finds no record and fails.
			Assert.Equal("", authenticate(auth, "alice", "secret", client));
			Assert.Equal("", authenticate(auth, "", "", client));
			Assert.StartsWith("Authentication failure: Unable to locate authorisation record", authenticate(auth, "", "", Guid.NewGuid()));
		}

		[Fact]
		public void Authentication_RequestChecksPassTheirRequestType()
		{
			Authentication auth = authentication();
			Guid client = Guid.NewGuid();
			var fields = new List<FieldDataDefinition>();

			// Each request method reaches ValidateRequest with its own ClientRequestType; an exec
			// request maps to StoredProcedure.
			auth.AuthenticateSelectRequest(client, "customer", fields);
			Assert.Equal(ClientRequestType.SelectRequest, AuthenticationPlugin.LastRequestType);
			auth.AuthenticateInsertRequest(client, "customer", fields, "record");
			Assert.Equal(ClientRequestType.InsertRequest, AuthenticationPlugin.LastRequestType);
			auth.AuthenticateUpdateRequest(client, "customer", fields, "record");
			Assert.Equal(ClientRequestType.UpdateRequest, AuthenticationPlugin.LastRequestType);
			auth.AuthenticateDeleteRequest(client, "customer", fields, "record");
			Assert.Equal(ClientRequestType.DeleteRequest, AuthenticationPlugin.LastRequestType);
			auth.AuthenticateExecRequest(client, "Routines.Calculate");
			Assert.Equal(ClientRequestType.StoredProcedure, AuthenticationPlugin.LastRequestType);
		}

		/// <summary>
		/// The IO hook class the IO hook logical names
		/// </summary>
		public class RecordingHook : IOHooks
		{
			public static int BuiltForChannel;

			public RecordingHook(int channel) : base(channel) => BuiltForChannel = channel;
		}

		[Fact]
		public void FileHookManagment_BuildsTheNamedHookForTheChannelAndNoneWhenUnset()
		{
			// With SYMPHONY_IOHOOK_CLASS unset, no hook class is assigned.
			setLogical("SYMPHONY_IOHOOK_CLASS", null);
			Assert.False(new FileHookManagment(3).HookClassAssigned);

			setLogical("SYMPHONY_IOHOOK_CLASS", typeof(RecordingHook).AssemblyQualifiedName);
			// The named class is constructed with the channel given to FileHookManagment.
			Assert.True(new FileHookManagment(7).HookClassAssigned);
			Assert.Equal(7, RecordingHook.BuiltForChannel);
		}

		[Fact]
		public void FileHookManagment_UnknownHookClassRaisesNoIOHook()
		{
			setLogical("SYMPHONY_IOHOOK_CLASS", "Symphony.Tests.NoSuchHook, Symphony.Tests");
			// A class name that cannot be loaded raises HARMONY-NOIOHOOK from the constructor.
			Assert.Equal("HARMONY-NOIOHOOK", Assert.Throws<DataException>(() => new FileHookManagment(3)).Mnemonic);
		}

		[Fact]
		public void SelectLockManager_RetriesUpToTheLogicalCountThenAnswersAsLockResponseSays()
		{
			setLogical("SYMPHONY_LOCK_MAX_RETRY", "2");
			setLogical("HARMONY_TEST_DATA", mFolder);
			SysRoutines.CreateIndexedFile("HARMONY_TEST_DATA:locked.ism", 10, 0, 4);
			int channel = 0;
			// Opens the file on a channel for the lock manager; the channel is closed in finally.
			SysRoutines.ioopen(IntegerDesc.WrapDesc(ref channel), "U:I", "HARMONY_TEST_DATA:locked.ism");
			try
			{
				// For each lockResponse, the first two lock events return true to retry. The third
				// exceeds the limit of 2 retries and returns lockResponse, and the qualifier then
				// reads 0 when lockResponse is true and 1 otherwise.
				foreach (bool lockResponse in new[] { false, true })
				{
					var manager = new SelectLockManager(IntegerDesc.Cnvrt(channel)) { lockResponse = lockResponse };
					// The qualifier is kept in a variable so the manager's change to it can be
					// read back after the call.
					NumericParam lockQualifier = IntegerDesc.Cnvrt(1);
					bool onLock() => manager.onLock(lockQualifier, IntegerDesc.Cnvrt(0), "0001record", "1");

					Assert.True(onLock());
					Assert.True(onLock());
					Assert.Equal(lockResponse, onLock());
					Assert.Equal(lockResponse ? 0 : 1, lockQualifier.ToInt());
				}
			}
			finally
			{
				SysRoutines.ioclose(channel);
			}
		}

		[Fact]
		public void Tracing_WritesTimestampedLinesAndExceptionStacks()
		{
			Tracing trace = Tracing.TraceInstance;
			// The shared instance's list is swapped for a fresh one and restored in finally, so
			// other users of the trace keep their own lines.
			List<string> previous = trace.TraceList;
			trace.TraceList = new List<string>();
			try
			{
				trace.Write("select started");
				Assert.Matches("^ThreadID=\"\\d+\" Date=\"\\d+/\\d+/\\d{4}\" Time=\"\\d+:\\d+:\\d+\" Split=\"\\d+\" Message=\"select started\"$", trace.TraceList[0]);

				try
				{
					throw new InvalidOperationException("outer", new ApplicationException("inner"));
				}
				catch (Exception ex)
				{
					// An exception with an inner exception still adds one line, and that line
					// holds the throwing method's name from the stack.
					trace.WriteException(ex);
				}
				Assert.Equal(2, trace.TraceList.Count);
				Assert.Contains(nameof(Tracing_WritesTimestampedLinesAndExceptionStacks), trace.TraceList[1]);
			}
			finally
			{
				trace.TraceList = previous;
			}
		}

		[Fact]
		public void ExceptionCollection_ReturnsTheTextOfEachMnemonic()
		{
			Assert.Equal("No Symphony Bridge Server can be located.", ExceptionCollection.GetErrorText("HARMONY-NOTSERVER"));
			Assert.Equal("Method cannot be executed, must be marked {MethodSecurity(true)}.", ExceptionCollection.GetErrorText("HARMONY-METHNOEXEC"));
			Assert.Equal("No IOHook class can be located.", ExceptionCollection.GetErrorText("HARMONY-NOIOHOOK"));
			Assert.Equal("HTTP Status reposnse from client", ExceptionCollection.GetErrorText("HARMONY-HTTPRESPONSE"));
			// An unknown mnemonic yields a placeholder text instead of throwing.
			Assert.Equal("**Exception not found**", ExceptionCollection.GetErrorText("HARMONY-UNKNOWN"));
		}

		[Fact]
		public void Authentication_ClassThatCannotBeLoadedFailsInsteadOfAcceptingEveryone()
		{
			setLogical("SYMPHONY_AUTHENTICATION_CLASS", "Symphony.Tests.NoSuchAuthentication, Symphony.Tests");
			// An authentication class that cannot be loaded raises HARMONY-AUTHFAIL from the
			// constructor.
			Assert.Equal("HARMONY-AUTHFAIL", Assert.Throws<DataException>(() => new Authentication()).Mnemonic);
		}

		[Fact]
		public void Tracing_KeepsEveryLineWrittenFromSeveralThreads()
		{
			// A separate instance leaves the shared trace untouched; 8 threads writing 5000 lines
			// each must leave exactly 40000 entries and no null slot.
			var trace = new Tracing();
			System.Threading.Tasks.Parallel.For(0, 8, thread =>
			{
				for (int line = 0; line < 5000; line++)
					trace.Write("request " + thread);
			});
			Assert.Equal(8 * 5000, trace.TraceList.Count);
			Assert.DoesNotContain(null, trace.TraceList);
		}

		[Fact]
		public void RESTParameterObjectConverter_RoundTripsEveryParameter()
		{
			// Parameters of mixed types must come back equal and in order after a JSON round trip
			// through the container.
			var parameters = new SymphonyBridgeServerCore.Controller.RESTParameterContainer { ParameterCollection = new List<object> { 42, "customer", 7 } };
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(parameters);
			Assert.Equal(new List<object> { 42, "customer", 7 }, Newtonsoft.Json.JsonConvert.DeserializeObject<SymphonyBridgeServerCore.Controller.RESTParameterContainer>(json).ParameterCollection);
		}
	}
}
